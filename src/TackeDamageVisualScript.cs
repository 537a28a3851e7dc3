using UnityEngine;

public class TackeDamageVisualScript : MonoBehaviour
{
    [SerializeField]
    private UnitVisual visual;

    public float lastTime;

    public float timePerDamage = 2f;

    /// <summary>
    /// Triggers damage visuals on a timer: every timePerDamage seconds, measured from Start, it
    /// calls OnTakeDamage(1, NORMAL) on the linked UnitVisual and logs the time.
    /// </summary>
    void Start()
    {
        lastTime = Time.time;
    }

    void Update()
    {
        if (Time.time > lastTime + timePerDamage)
        {
            visual.OnTakeDamage(1, DamageType.NORMAL);
            lastTime = Time.time;
            Debug.LogError("last time " + lastTime);
        }
    }
}
