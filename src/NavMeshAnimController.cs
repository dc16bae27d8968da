/*
 * Holds a NavMeshAgent at zero speed until its idle animation has cross-faded in, then restores
 * its saved speed, plays the walk animation and turns toward each steering point. Update steps
 * through the preparingToMove and moving flags. A changed destination resets them so the walk
 * restarts from idle, and losing the path while walking stops the agent and raises
 * OnReachDestinationEvent.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshAnimController : MonoBehaviour {
  [SerializeField] private NavMeshAgent agent;
  [SerializeField] private Animator animator;
  public string walkAnimName = "GirlWalk";
  public string idleAnimName = "BreathingIdle";
  private Coroutine prepareToMoveCorou;

  private float agentSpeed;
  private bool preparingToMove;
  private bool moving;
  private Vector3 currentDestination;

  private void Start() {
    // Saving the inspector speed and zeroing it means any path set from outside waits in Update
    // for PrepareToMove before the agent moves.
    agentSpeed = agent.speed;
    agent.speed = 0;
  }

  private void Update() {
    if (agent.hasPath) {
      if (agent.speed == 0) {
        if (!preparingToMove) {
          currentDestination = agent.destination;
          prepareToMoveCorou = StartCoroutine(PrepareToMove());
          preparingToMove = true;

          OnPrepareToMoveEvent?.Invoke();
        }
      } else if (!moving) {
        animator.CrossFade(walkAnimName, 0.01f);
        moving = true;
      } else if (agent.remainingDistance > 0) {
        Vector3 dir = new Vector3(agent.steeringTarget.x, transform.position.y, agent.steeringTarget.z) - transform.position;
        dir.Normalize();

        Quaternion toRotation = Quaternion.LookRotation(dir);
        // A maximum step of 360 degrees exceeds any angle between two rotations, so the object
        // faces the steering point at once.
        transform.rotation = Quaternion.RotateTowards(transform.rotation, toRotation, 360.0f);

        if (currentDestination != agent.destination) {
          animator.CrossFade(idleAnimName, 0.01f);
          agent.speed = 0;
          preparingToMove = false;
          moving = false;
        }
      }
    } else if (moving) {
      if (!animator.GetCurrentAnimatorStateInfo(0).IsName(idleAnimName)) {
        animator.CrossFade(idleAnimName, 0.01f);
      }
      agent.speed = 0;
      preparingToMove = false;
      moving = false;

      OnReachDestinationEvent?.Invoke();
    }
  }

  private System.Collections.IEnumerator PrepareToMove() {
    float crossFadeDuration = 0.01f;
    if (!animator.GetCurrentAnimatorStateInfo(0).IsName(idleAnimName)) {
      animator.CrossFade(idleAnimName, crossFadeDuration);
    }
    yield return new WaitForSeconds(crossFadeDuration);
    agent.speed = agentSpeed;
    prepareToMoveCorou = null;
  }

  public delegate void OnPrepareToMove();
  public event OnPrepareToMove OnPrepareToMoveEvent;
  public delegate void OnReachDestination();
  public event OnReachDestination OnReachDestinationEvent;
}
