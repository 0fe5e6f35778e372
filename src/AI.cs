/*
 * Steers a NavMesh agent around a looped checkpoint path, counting laps and applying a timed speed
 * boost. Start must run before StartRace, which sends the agent to the first checkpoint and plays
 * the Gallop animation on Cart.
 */
using UnityEngine;
using UnityEngine.AI;

public class AI : MonoBehaviour
{
    public NavMeshAgent agent;
    public Transform Path;
    public Transform[] checkpoints;
    public int currentCheckpoint;
    public int currentLap;
    public float speedBoost;
    public Transform Cart;

	void Start ()
    {
        agent = GetComponent<NavMeshAgent>();
        // GetComponentsInChildren includes Path's own transform at index 0, so real checkpoints
        // start at index 1.
        checkpoints = Path.GetComponentsInChildren<Transform>();
        currentCheckpoint = 1;
        currentLap = 1;
    }

    public void StartRace()
    {
        agent.SetDestination(checkpoints[currentCheckpoint].position);
        Cart.GetComponent<Animation>().Play("Gallop");
    }

    void Update ()
    {
	    if(speedBoost > 0)
        {
            agent.speed = 15;
            // speedBoost counts down in seconds: a value of 3 holds speed 15 for about 3 seconds,
            // then speed drops to 13.
            speedBoost -= Time.deltaTime * 1;
            if(speedBoost <= 0)
            {
                agent.speed = 13;
            }
        }

        if (Vector3.Distance(transform.position, checkpoints[currentCheckpoint].position) <= 20)
        {
            // Reaching the last checkpoint wraps back to 1, skipping the root at 0, and starts the
            // next lap.
            if (currentCheckpoint == checkpoints.Length - 1)
            {
                currentCheckpoint = 1;
                currentLap++;
            }
            else
                currentCheckpoint++;
            agent.SetDestination(new Vector3(checkpoints[currentCheckpoint].position.x + Random.Range(-1f, 1f), checkpoints[currentCheckpoint].position.y, checkpoints[currentCheckpoint].position.z));
        }
    }
}
