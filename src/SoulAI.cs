/*
 * Moves a soul object that latches onto a unit reported by a Watcher, follows it, and when its
 * carrier dies drops, rises and destroys itself. UnitsUpdated hands the first non-tower unit
 * without a soul to TakeSoul, but only while no unit is being followed. TakeSoul marks the unit,
 * hooks its DieStartEvent and sets unitTransform, which Update follows with the FollowHeight
 * offset. DieStart unhooks, then either calls DropSoul or destroys the object. DropSoul runs a
 * DOTween sequence that raises the bulb, shows the explosion, waits 0.4 s, then calls DieSoul,
 * which broadcasts "soul_die" and destroys the object.
 */
using System.Collections;
using DG.Tweening;
using System;
using UnityEngine;

public class SoulAI : MonoBehaviour
{
	private const string MOVE = "move";
	private const string STAY = "stay";

	[SerializeField]
	private Animator animator;

	[SerializeField]
	private BoxCollider BoxCollider;

	[SerializeField]
	private Watcher watcher;

	public Vector3 FollowHeight;

	public GameObject Bulb;

	public GameObject Portal;

	public GameObject Explosion;

	private Transform unitTransform;

    [SerializeField]
    private float dropTime;

    private Sequence ascendTweener;

    private IEnumerator enumerator;

	void Awake ()
	{
		watcher.UnitsUpdated += UnitsUpdated;
	}

	private void OnDestroy()
	{
		watcher.UnitsUpdated -= UnitsUpdated;
	}

	private void UnitsUpdated(Watcher watch)
	{
		foreach (var item in watch.units)
		{
			var unit = item as UnitBase;
			// The unitTransform check keeps the soul on one carrier at a time.
			if (unit != null && unit.MyObjectType != ObjectType.TOWER && !unit.HaveSoul && unitTransform == null)
			{
				TakeSoul(unit);
				break;
			}
		}
	}

	public void TakeSoul(UnitBase unit)
	{
		// A unit that already has a soul or lacks an attack point makes the soul drop instead.
		if (unit != null && unit.myTarget !=null && unit.myTarget.AttackPoint != null && !unit.HaveSoul)
        {
            Portal.SetActive(false);
            Explosion.SetActive(false);
            Bulb.SetActive(true);

            if (ascendTweener != null)
            {
                ascendTweener.Kill();
            }
            // The collider stays off while the soul is carried; DropSoul turns it on during the
            // rise and the explosion callback turns it off again.
            BoxCollider.enabled = false;
            unit.DieStartEvent += DieStart;
			unit.HaveSoul = true;
			// IsExitMove is what SpawnerUnitActivator checks on trigger exit to give the carrier
			// an Immortality buff.
			unit.IsExitMove = true;
			unitTransform = unit.myTarget.AttackPoint;
			animator.SetTrigger(MOVE);
		}
        else
        {
            DropSoul();
        }
	}

	void DropSoul()
    {
        unitTransform = null;
        // A drop already running is stopped, so only the newest one can destroy the soul.
        if (ascendTweener != null)
        {
            ascendTweener.Kill();
        }
        ascendTweener = DOTween.Sequence();

        Portal.SetActive(true);
        animator.SetTrigger(STAY);

        BoxCollider.enabled = true;
        Bulb.transform.localPosition = Vector3.zero;

        // The bulb climbs 3.7 units over dropTime seconds from its reset zero position.
        ascendTweener.Append(Bulb.transform.DOLocalMove(new Vector3(0f, 3.7f, 0f), dropTime).
            OnComplete(() => { Explosion.SetActive(true); Bulb.SetActive(false); BoxCollider.enabled = false; Portal.SetActive(false); }).Pause());
        ascendTweener.AppendInterval(0.4f);
        // OnComplete sets the sequence callback and DieSoul is added to it, so at the end the bulb
        // is re-shown, then "soul_die" is broadcast and the object is destroyed.
        ascendTweener.OnComplete(() => Bulb.SetActive(true));
        ascendTweener.onComplete += DieSoul;
        ascendTweener.Play();
    }

	public void Update ()
	{
		if (unitTransform != null)
		{
			transform.position = unitTransform.position + FollowHeight;
		}
	}

	private void DieStart (IBaseControl control)
	{
		try
		{
			var unit = control as UnitBase;

			if (unit != null)
			{
				// The handler is removed before anything else, so this unit's death cannot trigger
				// it twice.
				control.DieStartEvent -= DieStart;
				unitTransform = null;

				if (unit.HaveSoul)
				{
                    DropSoul();
                }
				else
				{
					Destroy(gameObject);
				}
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Exception " + e.ToString());
		}
	}

    private void EnebleCollider()
    {
        BoxCollider.enabled = false;
    }

    private void DieSoul()
    {
        Messenger.Broadcast("soul_die",MessengerMode.DONT_REQUIRE_LISTENER);
        Destroy(gameObject);
    }
}
