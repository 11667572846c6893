// Stand-in for UnityEngine.Behaviour (Unity engine): a component that can be enabled or disabled. Changing
// enabled on an active GameObject calls OnEnable / OnDisable; a disabled behaviour gets no Start, Update or
// LateUpdate.
namespace UnityEngine
{
    public partial class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (m_GameObject != null && m_GameObject.m_Live && IsAlive)
                {
                    Engine.SyncComponent(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return IsAlive && m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy && m_OnEnableCalled; }
        }

        internal override bool IsEnabledFlag
        {
            get { return m_Enabled; }
        }
    }
}
