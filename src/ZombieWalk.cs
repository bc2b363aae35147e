using UnityEngine;
using UnityEngine.AI;

public class ZombieWalk : MonoBehaviour
{
    private NavMeshAgent _agent;
    private Transform _team;

    // Start is called before the first frame update
    void Start()
    {
        _agent = GetComponent<NavMeshAgent>();
        // Requires a scene object named "Team".
        _team = GameObject.Find("Team").transform;
    }

    // Update is called once per frame
    void Update()
    {
        // Walks toward the team wherever it has moved to.
        _agent.SetDestination(_team.position);
    }
}
