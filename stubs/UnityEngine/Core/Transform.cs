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
        internal Vector3 m_LocalPosition = new Vector3(0f, 0f, 0f);
        internal Quaternion m_LocalRotation = Quaternion.identity;
        internal Vector3 m_LocalScale = new Vector3(1f, 1f, 1f);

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
            set { m_LocalRotation = Quaternion.Normalize(value); }
        }

        public Vector3 localScale
        {
            get { return m_LocalScale; }
            set { m_LocalScale = value; }
        }

        // ---- world values ------------------------------------------------------------------------

        public Vector3 position
        {
            get { return m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition); }
            set { m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return m_Parent == null ? m_LocalRotation : Quaternion.Normalize(m_Parent.rotation * m_LocalRotation); }
            set
            {
                var q = Quaternion.Normalize(value);
                m_LocalRotation = m_Parent == null ? q : Quaternion.Normalize(Quaternion.Inverse(m_Parent.rotation) * q);
            }
        }

        public Vector3 eulerAngles
        {
            get { return TransformMath.ToEuler(rotation); }
        }

        /// <summary>World scale, the product of the local scales up the chain (like Unity, ignoring skew).</summary>
        public Vector3 lossyScale
        {
            get { return m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale); }
        }

        public Vector3 right
        {
            get { return rotation * new Vector3(1f, 0f, 0f); }
        }

        public Vector3 up
        {
            get { return rotation * new Vector3(0f, 1f, 0f); }
        }

        public Vector3 forward
        {
            get { return rotation * new Vector3(0f, 0f, 1f); }
            set { rotation = Quaternion.LookRotation(value, new Vector3(0f, 1f, 0f)); }
        }

        public Vector3 TransformPoint(Vector3 position)
        {
            var p = m_LocalRotation * Vector3.Scale(m_LocalScale, position) + m_LocalPosition;
            return m_Parent == null ? p : m_Parent.TransformPoint(p);
        }

        public Vector3 InverseTransformPoint(Vector3 position)
        {
            var local = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
            var unrotated = Quaternion.Inverse(m_LocalRotation) * (local - m_LocalPosition);
            return TransformMath.InverseScale(unrotated, m_LocalScale);
        }

        public Vector3 TransformDirection(Vector3 direction)
        {
            return rotation * direction;
        }

        public Matrix4x4 localToWorldMatrix
        {
            get { return Matrix4x4.TRS(position, rotation, lossyScale); }
        }

        /// <summary>Moves by translation in local axes (Space.Self), i.e. position += TransformDirection(translation).</summary>
        public void Translate(Vector3 translation)
        {
            position = position + TransformDirection(translation);
        }

        public void Translate(float x, float y, float z)
        {
            Translate(new Vector3(x, y, z));
        }

        // ---- hierarchy ---------------------------------------------------------------------------

        public Transform parent
        {
            get { return m_Parent; }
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
                // Unity throws UnityException with this message, so a catch clause written for
                // UnityException will not catch this one.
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
            // A destroyed transform is ignored silently in this stub; in Unity, touching a
            // destroyed Transform throws MissingReferenceException.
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
                var parentScale = parent != null ? parent.lossyScale : new Vector3(1f, 1f, 1f);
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
