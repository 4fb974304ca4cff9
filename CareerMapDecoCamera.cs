/*
 * Follows Target mirrored on x each late update: local x 5 gives -5.
 */
using UnityEngine;

public class CareerMapDecoCamera : MonoBehaviour
{
    public Transform Target;

    private void LateUpdate()
    {
        transform.localPosition = -Target.localPosition.x * Vector3.right;
    }

}
