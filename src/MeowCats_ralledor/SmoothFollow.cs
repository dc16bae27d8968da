using UnityEngine;

namespace MeowCats_ralledor
{
    /// <summary>
    /// While enabled, keeps this object at its offset from the target after every frame's moves.
    /// </summary>
    public class SmoothFollow : MonoBehaviour
    {
        [SerializeField]
        private Transform target;
        [SerializeField]
        private Vector3 offset;

        public void SetTarget(Transform _target)
        {
            target = _target;
        }

        private void LateUpdate()
        {
            if (target == null) return;

            transform.position = target.position + offset;
        }
    }
}
