/*
 * Pans a camera over the XZ plane from mouse or one-finger drags and keeps it inside the
 * Left/Right/Top/Bot bounds. Start turns those bounds into camera-position limits so the visible
 * area stays inside them. Update either starts a drag through OnDragStart or hands the frame to
 * OnDrag, which moves the camera through ConstrainCamera. Orthographic cameras move by
 * screen-pixel deltas scaled by pixelToWorld; perspective cameras move by the difference between
 * ground points from GetHitPoint. A lastPosition of Vector3.zero means no drag is in progress.
 */
using UnityEngine;

public class TouchCamera : MonoBehaviour
{
	private Vector2?[] oldTouchPositions = new Vector2?[2];

	private Vector2 oldTouchVector;

	private float oldTouchDistance;

	public Animator animatorToDisable;

	public float LeftPoint;

	public float RightPoint;

	public float TopPoint;

	public float BotPoint;

	private float aLeftPoint;

	private float aRightPoint;

	private float aTopPoint;

	private float aBotPoint;

	public Camera camera1;

	/// <summary>
	/// World units covered by one screen pixel, measured once in Start for orthographic cameras.
	/// </summary>
	private float pixelToWorld;

	public Vector3 delta;

	private Vector3 lastPosition = Vector3.zero;

	private Ray ray;

	private RaycastHit hit;

	private Vector3 pointerHitPoint;

	/// <summary>
	/// A layer index; GetHitPoint shifts it into a one-bit mask.
	/// </summary>
	private LayerMask lm = 30;

	private Vector3 origin;

	public GameObject hitIndicator;

	public void StartUp()
	{
		animatorToDisable.enabled = false;
	}

	public void Start()
	{
		if (camera1.orthographic)
		{
			Vector3 screenOrigin = camera1.ScreenToWorldPoint(Vector3.zero);
			Vector3 onePixelRight = camera1.ScreenToWorldPoint(Vector3.right);
			pixelToWorld = Vector3.Distance(screenOrigin, onePixelRight);
			// pixelWidth / 2 is integer division. With pixelWidth 1000 and pixelToWorld 0.01 the
			// half-width is 5, so LeftPoint −20 stops the camera at −15.
			aLeftPoint = LeftPoint + camera1.pixelWidth / 2 * pixelToWorld;
			aRightPoint = RightPoint - camera1.pixelWidth / 2 * pixelToWorld;
			aTopPoint = TopPoint - camera1.pixelHeight / 2 * pixelToWorld;
			aBotPoint = BotPoint + camera1.pixelHeight / 2 * pixelToWorld;
		}
		else
		{
			// Raycasts the four screen corners onto the ground to measure the visible footprint.
			Vector3 bottomLeftHit = GetHitPoint(new Vector3(0f, 0f));
			Vector3 bottomRightHit = GetHitPoint(new Vector3(camera1.pixelWidth, 0f));
			Vector3 topLeftHit = GetHitPoint(new Vector3(0f, camera1.pixelHeight));
			Vector3 topRightHit = GetHitPoint(new Vector3(camera1.pixelWidth, camera1.pixelHeight));
			float minX = Mathf.Min(bottomLeftHit.x, bottomRightHit.x, topLeftHit.x, topRightHit.x);
			float maxX = Mathf.Max(bottomLeftHit.x, bottomRightHit.x, topLeftHit.x, topRightHit.x);
			float minZ = Mathf.Min(bottomLeftHit.z, bottomRightHit.z, topLeftHit.z, topRightHit.z);
			float maxZ = Mathf.Max(bottomLeftHit.z, bottomRightHit.z, topLeftHit.z, topRightHit.z);
			aTopPoint = TopPoint + camera1.transform.position.z - maxZ;
			aBotPoint = BotPoint + camera1.transform.position.z - minZ;
			// Shifts each bound by the gap between the camera and the footprint edge. LeftPoint
			// −20, camera x 0 and minX −8 give −12; with the camera at −12, the footprint's left
			// edge sits on −20.
			aLeftPoint = LeftPoint + camera1.transform.position.x - minX;
			aRightPoint = RightPoint + camera1.transform.position.x - maxX;
		}
	}

	private void OnDragStart()
	{
		if (camera1.orthographic)
		{
			if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				lastPosition = Input.GetTouch(0).position;
			}
			if (Input.GetMouseButton(0))
			{
				lastPosition = Input.mousePosition;
			}
		}
		else
		{
			if (Input.touchCount == 1 && Input.GetTouch(0).phase == TouchPhase.Began)
			{
				lastPosition = GetHitPoint(Input.GetTouch(0).position);
			}
			if (Input.GetMouseButton(0))
			{
				lastPosition = GetHitPoint(Input.mousePosition);
			}
		}
	}

	public void Update()
	{
		if (lastPosition == Vector3.zero)
		{
			OnDragStart();
			return;
		}
		pointerHitPoint = Vector3.zero;
		if (Input.GetMouseButton(0))
		{
			pointerHitPoint = GetHitPoint(Input.mousePosition);
		}
		// A touch overrides the mouse point taken above.
		if (Input.touches.Length > 0)
		{
			pointerHitPoint = GetHitPoint(Input.GetTouch(0).position);
		}
		// No pointer, or no ground hit, ends the drag.
		if (pointerHitPoint == Vector3.zero && lastPosition != Vector3.zero)
		{
			OnDragEnd();
		}
		else
		{
			OnDrag(new Vector3(pointerHitPoint.x, pointerHitPoint.y));
		}
	}

	private void OnDrag(Vector2 unusedParameter)
	{
		if (camera1.orthographic)
		{
			switch (Input.touchCount)
			{
			case 1:
				if (Input.GetTouch(0).phase == TouchPhase.Began)
				{
					lastPosition = Input.GetTouch(0).position;
				}
				if (Input.GetTouch(0).phase == TouchPhase.Moved)
				{
					delta = (Vector3)Input.GetTouch(0).position - lastPosition;
					lastPosition = Input.GetTouch(0).position;
					// Screen y maps to world z, and the camera moves against the drag so the
					// ground follows the finger.
					ConstrainCamera(camera1.transform.position - new Vector3(delta.x * pixelToWorld, 0f, delta.y * pixelToWorld));
				}
				if (Input.GetTouch(0).phase == TouchPhase.Ended)
				{
					lastPosition = Vector3.zero;
				}
				break;
			// A second finger drops the current drag.
			case 2:
				lastPosition = Vector3.zero;
				break;
			}
			if (Input.GetMouseButton(0))
			{
				// The first mouse frame only records where the drag starts.
				if (lastPosition == Vector3.zero)
				{
					lastPosition = Input.mousePosition;
					return;
				}
				delta = Input.mousePosition - lastPosition;
				lastPosition = Input.mousePosition;
				ConstrainCamera(camera1.transform.position - new Vector3(delta.x * pixelToWorld, 0f, delta.y * pixelToWorld));
			}
			if (Input.GetMouseButtonUp(0))
			{
				lastPosition = Vector3.zero;
			}
			return;
		}
		switch (Input.touchCount)
		{
		case 1:
			if (Input.GetTouch(0).phase == TouchPhase.Began)
			{
				lastPosition = GetHitPoint(Input.GetTouch(0).position);
			}
			if (Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				delta = GetHitPoint(Input.GetTouch(0).position) - lastPosition;
				ConstrainCamera(camera1.transform.position - new Vector3(delta.x, 0f, delta.z));
				// The hit is read again after the camera moves, because the same screen point now
				// lands on different ground; keeping the earlier point would count movement
				// already applied.
				lastPosition = GetHitPoint(Input.GetTouch(0).position);
			}
			if (Input.GetTouch(0).phase == TouchPhase.Ended)
			{
				lastPosition = Vector3.zero;
			}
			break;
		case 2:
			break;
		}
		if (Input.GetMouseButtonDown(0))
		{
			lastPosition = GetHitPoint(Input.mousePosition);
		}
		if (Input.GetMouseButton(0))
		{
			delta = GetHitPoint(Input.mousePosition) - lastPosition;
			ConstrainCamera(camera1.transform.position - new Vector3(delta.x, 0f, delta.z));
			lastPosition = GetHitPoint(Input.mousePosition);
		}
		if (Input.GetMouseButtonUp(0))
		{
			lastPosition = Vector3.zero;
		}
	}

	private void OnDragEnd()
	{
		lastPosition = Vector3.zero;
	}

	public void OnDrawGizmosSelected()
	{
		Gizmos.color = Color.yellow;
		// Draws the raw bounds, not the adjusted camera limits.
		Gizmos.DrawWireCube(new Vector3((RightPoint + LeftPoint) / 2f, 0f, (TopPoint + BotPoint) / 2f), new Vector3(RightPoint - LeftPoint, 1f, TopPoint - BotPoint));
	}

	private void ConstrainCamera(Vector3 v3)
	{
		// Only x and z are clamped and height is kept; Top is the largest z and Bot the smallest.
		if (v3.x < aLeftPoint)
		{
			v3.x = aLeftPoint;
		}
		if (v3.x > aRightPoint)
		{
			v3.x = aRightPoint;
		}
		if (v3.z > aTopPoint)
		{
			v3.z = aTopPoint;
		}
		if (v3.z < aBotPoint)
		{
			v3.z = aBotPoint;
		}
		camera1.transform.position = v3;
	}

	private Vector3 GetHitPoint(Vector3 v3)
	{
		ray = camera1.ScreenPointToRay(v3);
		Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << (int)lm);
		return hit.point;
	}
}
