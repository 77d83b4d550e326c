// Stand-in for the Unity engine: Behaviour (enabled flag).
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get { return m_Enabled; }
            set { if (m_Enabled == value) return; m_Enabled = value; Sync(); }
        }
        public bool isActiveAndEnabled { get { return m_On; } }
        internal override bool IsOn { get { return m_Enabled; } }
    }
}
