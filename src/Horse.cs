/*
 * Moves a NavMesh agent endlessly around the checkpoints under Path, starting as soon as Start
 * runs; it counts no laps and switches target within 5 units rather than 20.
 */
using UnityEngine;
using UnityEngine.AI;

public class Horse : MonoBehaviour
{
    public NavMeshAgent agent;
    public Transform Path;
    Transform[] checkpoints;
    int currentCheckpoint;
	
	void Start ()
    {
        checkpoints = Path.GetComponentsInChildren<Transform>();
        currentCheckpoint = 1;
        agent = GetComponent<NavMeshAgent>();
        agent.SetDestination(checkpoints[currentCheckpoint].position);
    }

    void Update ()
    {
        if(Vector3.Distance(transform.position, checkpoints[currentCheckpoint].position) <= 5)
        {
            if (currentCheckpoint == checkpoints.Length - 1)
            {
                currentCheckpoint = 1;
            }
            else
                currentCheckpoint++;
            // Only x gets a random shift of up to one unit either way; y and z stay on the
            // checkpoint.
            agent.SetDestination(new Vector3(checkpoints[currentCheckpoint].position.x + Random.Range(-1f, 1f), checkpoints[currentCheckpoint].position.y, checkpoints[currentCheckpoint].position.z));
        }
    }
}
