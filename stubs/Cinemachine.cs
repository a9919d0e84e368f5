// Stand-in for Cinemachine (Cinemachine): plain components keeping what is set; no camera blending is done.
using UnityEngine;

namespace Cinemachine
{
    public struct CinemachineBlendDefinition
    {
        public float m_Time;
    }

    public class CinemachineBrain : MonoBehaviour
    {
        public CinemachineBlendDefinition m_DefaultBlend;
    }

    public class CinemachineVirtualCamera : MonoBehaviour
    {
        public int Priority { get; set; }
    }
}
