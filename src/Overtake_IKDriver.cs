/*
 * Poses a driver's feet and hands with Unity inverse kinematics. Start snaps the two Current hand
 * transforms onto the hand targets, Update eases them toward those targets each frame, and
 * OnAnimatorIK pins the feet to their targets and the hands to the eased Current transforms. The
 * Current transforms carry the state between the frame update and the IK pass.
 */
using UnityEngine;

[RequireComponent(typeof(Animator))]
public class Overtake_IKDriver : MonoBehaviour
{
    public Transform LeftFootIKTarget;
    public Transform RightFootIKTarget;

    public Transform LeftHandIKTarget;
    public Transform RightHandIKTarget;

    public Transform CurrentLeftHandTarget;
    public Transform CurrentRightHandTarget;

    Animator animator;
    AxisCarController carController;
    float steeringInput;

    void Start()
    {
        animator = this.GetComponent<Animator>();
        carController = GetComponentInParent<AxisCarController>();

        // Starting from the target pose means the easing begins already settled instead of
        // sweeping in from wherever the Current transforms were placed.
        CurrentLeftHandTarget.localPosition = LeftHandIKTarget.localPosition;
        CurrentLeftHandTarget.localRotation = LeftHandIKTarget.localRotation;

        CurrentRightHandTarget.localPosition = RightHandIKTarget.localPosition;
        CurrentRightHandTarget.localRotation = RightHandIKTarget.localRotation;
    }

    void Update()
    {
        steeringInput = carController.steering;

        // A factor of 8 * deltaTime closes about 0.13 of the remaining gap per frame at 60 fps, so
        // the hands follow target changes smoothly rather than snapping.
        CurrentLeftHandTarget.localPosition = Vector3.Lerp(CurrentLeftHandTarget.localPosition, LeftHandIKTarget.localPosition, 8 * Time.deltaTime);
        CurrentLeftHandTarget.localRotation = Quaternion.Lerp(CurrentLeftHandTarget.localRotation, LeftHandIKTarget.localRotation, 8 * Time.deltaTime);

        CurrentRightHandTarget.localPosition = Vector3.Lerp(CurrentRightHandTarget.localPosition, RightHandIKTarget.localPosition, 8 * Time.deltaTime);
        CurrentRightHandTarget.localRotation = Quaternion.Lerp(CurrentRightHandTarget.localRotation, RightHandIKTarget.localRotation, 8 * Time.deltaTime);
    }

    /// <summary>
    /// Unity calls this only for Animator layers with IK Pass enabled. The feet get position weight
    /// only, so their rotation stays animated.
    /// </summary>
    void OnAnimatorIK()
    {
        if (animator)
        {
            animator.SetIKPositionWeight(AvatarIKGoal.LeftFoot, 1f);
            animator.SetIKPositionWeight(AvatarIKGoal.RightFoot, 1f);

            animator.SetIKPosition(AvatarIKGoal.LeftFoot, LeftFootIKTarget.position);
            animator.SetIKPosition(AvatarIKGoal.RightFoot, RightFootIKTarget.position);


            animator.SetIKPositionWeight(AvatarIKGoal.LeftHand, 1);
            animator.SetIKPositionWeight(AvatarIKGoal.RightHand, 1);

            animator.SetIKPosition(AvatarIKGoal.RightHand, CurrentRightHandTarget.position);
            animator.SetIKPosition(AvatarIKGoal.LeftHand, CurrentLeftHandTarget.position);


            animator.SetIKRotationWeight(AvatarIKGoal.LeftHand, 1);
            animator.SetIKRotationWeight(AvatarIKGoal.RightHand, 1);

            animator.SetIKRotation(AvatarIKGoal.RightHand, CurrentRightHandTarget.rotation);
            animator.SetIKRotation(AvatarIKGoal.LeftHand, CurrentLeftHandTarget.rotation);
        }
    }
}
