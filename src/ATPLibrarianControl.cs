/*
 * Steers the librarian's rigidbody toward a point by applying a velocity change on each call. Each
 * call pushes toward the target, cancels sideways drift, pushes back when inside the braking
 * distance and caps the speed. When the body is both close and slow, its velocity is cancelled and
 * the call returns true.
 */
using UnityEngine;

public class ATPLibrarianControl : StateMachine
{
  public ATPLibrarian ControlledObject;

  public float MaxSpeed = 12.0f;
  public Vector3 Forward = new Vector3(0, 0.42f, -1);

  // -------------------------------------------------------
  // Functions
  // -------------------------------------------------------
  public bool MoveToPosition3D(Vector3 position, float acceleration, float maxSpeed)
  {
    bool isAtdestination = false;
    Vector3 toPosition = position - transform.position;
    Vector3 currentVelocity = ControlledObject.rigidbody.velocity;
    Vector3 direction = toPosition.normalized;
    // The cross product is zero when the body is still or moving straight toward or away from the
    // target.
    Vector3 orthoDirection = Vector3.Cross(currentVelocity, toPosition);

    if (orthoDirection.sqrMagnitude == 0)
    {
      // In that case a horizontal perpendicular is built from the direction. If the direction is
      // vertical or zero, world up is used instead.
      orthoDirection = new Vector3(direction.z, 0, -direction.x).normalized;

      if (orthoDirection.sqrMagnitude == 0)
      {
        orthoDirection.y = 1;
      }
    }
    else
    {
      // Crossing again gives a unit vector perpendicular to the offset, lying in the plane of
      // velocity and offset.
      orthoDirection = (Vector3.Cross(orthoDirection, toPosition)).normalized;
    }

    // Subtracting orthoSpeed*orthoDirection removes the sideways part of the velocity, whichever
    // way the perpendicular points.
    float orthoSpeed = Vector3.Dot(currentVelocity, orthoDirection);
    float distanceToPosition = toPosition.magnitude;
    float currentSpeedMagnitude = currentVelocity.magnitude;
    // Computed as speed squared over acceleration. Speed 12 with acceleration 45 gives 3.2.
    float brakingDistance = Mathf.Abs(currentSpeedMagnitude / acceleration * currentSpeedMagnitude);

    // The push reverses only while the body is heading toward the target and is inside the braking
    // distance.
    bool applySlowingForce = Vector3.Dot(toPosition, currentVelocity) >= 0 && distanceToPosition < brakingDistance;
    Vector3 final = toPosition * (applySlowingForce ? -1 : 1) - orthoSpeed * orthoDirection;

    // After normalising, the change is always acceleration*fixedDeltaTime long: 45*0.02 gives 0.9
    // per step.
    final = final.normalized * acceleration * Time.fixedDeltaTime;

    Vector3 finalVelocity = final + currentVelocity;

    // The change is replaced by the one that leaves velocity at maxSpeed in the same direction.
    if (finalVelocity.sqrMagnitude > maxSpeed * maxSpeed)
    {
      Vector3 finalVelocityClamped = finalVelocity.normalized * maxSpeed;

      final = finalVelocityClamped - currentVelocity;
    }

    // Arrival means within about 0.316 units (squared 0.1) with a resulting speed below about
    // 0.707 (squared 0.5).
    if (toPosition.sqrMagnitude < 0.1f)
    {
      if ((final + currentVelocity).sqrMagnitude < 0.5f)
      {
        final = -currentVelocity;

        isAtdestination = true;
      }
    }

    // VelocityChange ignores mass, so the vector above is applied directly as a change in
    // velocity.
    ControlledObject.rigidbody.AddForce(final, ForceMode.VelocityChange);


    return isAtdestination;
  }


  // -------------------------------------------------------
  // StateMachine overrides
  // -------------------------------------------------------
  public override bool CheckAndExecuteTransition(int au16_TransitionID)
  {
    return false;
  }
}
