// Stand-in for FinalIK (RootMotion.FinalIK): the AimIK component and its solver's targets; no pose is solved.
using UnityEngine;

namespace RootMotion.FinalIK
{
    public class AimIK : MonoBehaviour
    {
        public IKSolverAim solver = new IKSolverAim();
    }

    [System.Serializable]
    public class IKSolverAim
    {
        public Transform target;
        public Transform transform;
    }
}
