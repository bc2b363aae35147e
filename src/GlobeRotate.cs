/*
 * Turns the object about y every frame, easing toward the heading of its own right axis, with the
 * pace set by _turnSmoothTime.
 */
using UnityEngine;

public class GlobeRotate : MonoBehaviour
{

    // Smooth rotation time
    [SerializeField]
    private float _turnSmoothTime = 1f;
    private float _turnSmoothVelocity;
    // Update is called once per frame
    void Update()
    {
        // The heading of transform.right is the current yaw plus 90 degrees. The target always
        // sits a quarter turn ahead, so the object keeps spinning and never settles.
        var _targetAngle = Mathf.Atan2(
            this.transform.right.x,
            this.transform.right.z
        )*Mathf.Rad2Deg;
        var _smoothAngle = Mathf.SmoothDampAngle(
            this.transform.eulerAngles.y, 
            _targetAngle, 
            ref _turnSmoothVelocity, _turnSmoothTime
            );

        transform.rotation = Quaternion.Euler(0f, _smoothAngle, 0f);
    }
}
