// Stand-in for UnityEngine.Transform (Unity engine): position, rotation and scale in a parent/child
// hierarchy. Local values are stored; world values (position, rotation, lossyScale, TransformPoint…) are
// composed through the parent chain. SetParent keeps the world pose (or the local values when asked), keeps
// sibling order, and re-runs activation (Awake / OnEnable / OnDisable) when the parent's activity differs.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Transform : Component, IEnumerable
    {
        internal Transform m_Parent;
        internal readonly List<Transform> m_Children = new List<Transform>();
        internal Vector3 m_LocalPosition = TransformMath.V(0f, 0f, 0f);
        internal Quaternion m_LocalRotation = TransformMath.Identity;
        internal Vector3 m_LocalScale = TransformMath.V(1f, 1f, 1f);

        protected Transform()
        {
        }

        // ---- local values ------------------------------------------------------------------------

        public Vector3 localPosition
        {
            get { return m_LocalPosition; }
            set { m_LocalPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return m_LocalRotation; }
            set { m_LocalRotation = TransformMath.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        public Vector3 localEulerAngles
        {
            get { return TransformMath.ToEuler(m_LocalRotation); }
            set { m_LocalRotation = TransformMath.FromEuler(value); }
        }

        // ---- world values ------------------------------------------------------------------------

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : TransformMath.Normalize(TransformMath.Mul(m_Parent.rotation, m_LocalRotation)); }
            set
            {
                var q = TransformMath.Normalize(value);
                m_LocalRotation = m_Parent == null ? q : TransformMath.Normalize(TransformMath.Mul(TransformMath.Inverse(m_Parent.rotation), q));
            }
        }

        public Vector3 eulerAngles
        {
            get { return TransformMath.ToEuler(rotation); }
            set { rotation = TransformMath.FromEuler(value); }
        }

        /// <summary>World scale, the product of the local scales up the chain (like Unity, ignoring skew).</summary>
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : TransformMath.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 right
        {
            get { return TransformMath.Rotate(rotation, TransformMath.V(1f, 0f, 0f)); }
            set { rotation = FromToRotation(TransformMath.V(1f, 0f, 0f), value); }
        }

        public Vector3 up
        {
            get { return TransformMath.Rotate(rotation, TransformMath.V(0f, 1f, 0f)); }
            set { rotation = FromToRotation(TransformMath.V(0f, 1f, 0f), value); }
        }

        public Vector3 forward
        {
            get { return TransformMath.Rotate(rotation, TransformMath.V(0f, 0f, 1f)); }
            set { rotation = TransformMath.LookRotation(value, TransformMath.V(0f, 1f, 0f)); }
        }

        private static Quaternion FromToRotation(Vector3 from, Vector3 to)
        {
            double fl = Math.Sqrt(from.x * from.x + from.y * from.y + from.z * from.z);
            double tl = Math.Sqrt(to.x * to.x + to.y * to.y + to.z * to.z);
            if (fl < 1e-9 || tl < 1e-9)
            {
                return TransformMath.Identity;
            }
            double fx = from.x / fl, fy = from.y / fl, fz = from.z / fl;
            double tx = to.x / tl, ty = to.y / tl, tz = to.z / tl;
            double d = fx * tx + fy * ty + fz * tz;
            if (d < -0.999999)
            {
                // opposite: rotate 180 degrees about any perpendicular axis
                double ax = 0, ay = -fz, az = fy;
                if (ay * ay + az * az < 1e-9)
                {
                    ax = fz; ay = 0; az = -fx;
                }
                double al = Math.Sqrt(ax * ax + ay * ay + az * az);
                return TransformMath.Q((float)(ax / al), (float)(ay / al), (float)(az / al), 0f);
            }
            double cx = fy * tz - fz * ty, cy = fz * tx - fx * tz, cz = fx * ty - fy * tx;
            return TransformMath.Normalize(TransformMath.Q((float)cx, (float)cy, (float)cz, (float)(1 + d)));
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = TransformMath.Add(TransformMath.Rotate(m_LocalRotation, TransformMath.Scale(m_LocalScale, position)), m_LocalPosition);
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 TransformPoint(float x, float y, float z)
        {
            return TransformPoint(TransformMath.V(x, y, z));
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var local = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            var unrotated = TransformMath.Rotate(TransformMath.Inverse(m_LocalRotation), TransformMath.Sub(local, m_LocalPosition));
            return TransformMath.InverseScale(unrotated, m_LocalScale);
        }

        public Vector3 InverseTransformPoint(float x, float y, float z)
        {
            return InverseTransformPoint(TransformMath.V(x, y, z));
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return TransformMath.Rotate(rotation, direction);
        }

        public Vector3 TransformDirection(float x, float y, float z)
        {
            return TransformDirection(TransformMath.V(x, y, z));
        }

        public Vector3 InverseTransformDirection(Vector3 direction)
        {
            return TransformMath.Rotate(TransformMath.Inverse(rotation), direction);
        }

        public Vector3 TransformVector(Vector3 vector)
        {
            var v = TransformMath.Rotate(m_LocalRotation, TransformMath.Scale(m_LocalScale, vector));
            return m_Parent == null ? v : m_Parent.TransformVector(v);
        }

        public Vector3 InverseTransformVector(Vector3 vector)
        {
            var local = m_Parent == null ? vector : m_Parent.InverseTransformVector(vector);
            return TransformMath.InverseScale(TransformMath.Rotate(TransformMath.Inverse(m_LocalRotation), local), m_LocalScale);
        }

        public Matrix4x4 localToWorldMatrix
        {
            get { return Matrix4x4.TRS(position, rotation, lossyScale); }
        }

        public Matrix4x4 worldToLocalMatrix
        {
            get { return localToWorldMatrix.inverse; }
        }

        /// <summary>Moves by translation in local axes (Space.Self), i.e. position += TransformDirection(translation).</summary>
        public void Translate(Vector3 translation)
        {
            position = TransformMath.Add(position, TransformDirection(translation));
        }

        public void Translate(float x, float y, float z)
        {
            Translate(TransformMath.V(x, y, z));
        }

        /// <summary>Rotates by Euler angles about the local axes (Space.Self).</summary>
        public void Rotate(Vector3 eulers)
        {
            m_LocalRotation = TransformMath.Normalize(TransformMath.Mul(m_LocalRotation, TransformMath.FromEuler(eulers)));
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            Rotate(TransformMath.V(xAngle, yAngle, zAngle));
        }

        public void LookAt(Transform target)
        {
            if (target != null)
            {
                LookAt(target.position);
            }
        }

        public void LookAt(Vector3 worldPosition)
        {
            var direction = TransformMath.Sub(worldPosition, position);
            if (direction.x != 0f || direction.y != 0f || direction.z != 0f)
            {
                rotation = TransformMath.LookRotation(direction, TransformMath.V(0f, 1f, 0f));
            }
        }

        public void SetPositionAndRotation(Vector3 position, Quaternion rotation)
        {
            this.position = position;
            this.rotation = rotation;
        }

        // ---- hierarchy ---------------------------------------------------------------------------

        public Transform parent
        {
            get { return m_Parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get
            {
                var t = this;
                while (t.m_Parent != null)
                {
                    t = t.m_Parent;
                }
                return t;
            }
        }

        public int childCount
        {
            get { return m_Children.Count; }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_Children.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            }
            return m_Children[index];
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>Reparents; with worldPositionStays the world position, rotation and scale are kept.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (!IsAlive)
            {
                return;
            }
            if (ReferenceEquals(parent, m_Parent))
            {
                return;
            }
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent of '" + name + "' to itself or one of its children.");
                return;
            }
            var worldPosition = worldPositionStays ? position : default(Vector3);
            var worldRotation = worldPositionStays ? rotation : default(Quaternion);
            var worldScale = worldPositionStays ? lossyScale : default(Vector3);
            var go = gameObject;
            int oldScene = go.RootSceneHandle;

            if (m_Parent != null)
            {
                m_Parent.m_Children.Remove(this);
            }
            else
            {
                SceneManagement.SceneManager.RemoveRoot(go);
            }
            m_Parent = parent;
            if (parent != null)
            {
                parent.m_Children.Add(this);
            }
            else
            {
                go.m_SceneHandle = oldScene;
                SceneManagement.SceneManager.AddRoot(go);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = parent != null ? parent.lossyScale : TransformMath.V(1f, 1f, 1f);
                m_LocalScale = TransformMath.InverseScale(worldScale, parentScale);
            }

            if (go.m_Live)
            {
                Engine.SyncTree(go);
            }
        }

        public bool IsChildOf(Transform parent)
        {
            for (var t = this; t != null; t = t.m_Parent)
            {
                if (ReferenceEquals(t, parent))
                {
                    return true;
                }
            }
            return false;
        }

        public void DetachChildren()
        {
            foreach (var child in m_Children.ToArray())
            {
                child.SetParent(null, true);
            }
        }

        /// <summary>Finds a descendant by name or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            if (n == null)
            {
                throw new ArgumentNullException(nameof(n));
            }
            var current = this;
            foreach (var part in n.Split('/'))
            {
                if (part.Length == 0)
                {
                    continue;
                }
                Transform next = null;
                foreach (var child in current.m_Children)
                {
                    if (child.name == part)
                    {
                        next = child;
                        break;
                    }
                }
                if (next == null)
                {
                    return null;
                }
                current = next;
            }
            return current;
        }

        public int GetSiblingIndex()
        {
            if (m_Parent != null)
            {
                return m_Parent.m_Children.IndexOf(this);
            }
            return SceneManagement.SceneManager.RootIndexOf(gameObject);
        }

        public void SetSiblingIndex(int index)
        {
            if (m_Parent != null)
            {
                var list = m_Parent.m_Children;
                list.Remove(this);
                if (index < 0)
                {
                    index = 0;
                }
                if (index > list.Count)
                {
                    index = list.Count;
                }
                list.Insert(index, this);
            }
            else
            {
                SceneManagement.SceneManager.SetRootIndex(gameObject, index);
            }
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        /// <summary>Enumerates the children by index, like Unity (removing children while iterating skips some).</summary>
        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < m_Children.Count; i++)
            {
                yield return m_Children[i];
            }
        }

        /// <summary>Copies the local values and the place in the hierarchy of another transform (RectTransform taking over).</summary>
        internal void TakeOver(Transform old)
        {
            m_LocalPosition = old.m_LocalPosition;
            m_LocalRotation = old.m_LocalRotation;
            m_LocalScale = old.m_LocalScale;
            m_Parent = old.m_Parent;
            if (m_Parent != null)
            {
                int index = m_Parent.m_Children.IndexOf(old);
                m_Parent.m_Children[index] = this;
            }
            m_Children.AddRange(old.m_Children);
            foreach (var child in m_Children)
            {
                child.m_Parent = this;
            }
            old.m_Children.Clear();
            old.m_Parent = null;
        }

        /// <summary>Copies local values for Instantiate.</summary>
        internal virtual void CopyLocalValuesFrom(Transform source)
        {
            m_LocalPosition = source.m_LocalPosition;
            m_LocalRotation = source.m_LocalRotation;
            m_LocalScale = source.m_LocalScale;
        }
    }
}
