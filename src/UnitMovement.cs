using UnityEngine;

/// <summary>
/// Walks the unit in a straight line to its destination each frame: the core, then, once it
/// carries a soul, the exit at the spawner. Fear sends it elsewhere until ContinuePath.
/// </summary>
public class UnitMovement : MonoBehaviour
{
    public float MoveSpeed;
    public Transform Core;
    public Transform Spawner;

    private Transform detour;

    public bool MoveToExit { get { return GetComponent<UnitBase>().IsExitMove; } }

    public void GoToCore()
    {
        detour = Core;
    }

    public void GoToSpawner()
    {
        detour = Spawner;
    }

    public void ContinuePath()
    {
        detour = null;
    }

    void Update()
    {
        Transform to = detour != null ? detour : (MoveToExit ? Spawner : Core);
        Vector3 way = to.position - transform.position;
        float step = MoveSpeed * Time.deltaTime;
        transform.position = way.magnitude <= step ? to.position : transform.position + way.normalized * step;
    }
}
