/*
 * Moves the object along a circle of the given radius in its parent's XZ plane, starting at angle
 * rotationAngle. Each frame it also turns the object about Y by the same angle it advanced.
 */
using UnityEngine;

/// <summary>
/// Speen tutorial block
/// </summary>

[AddComponentMenu("Stages/MoveAround")]
public class MoveAround : MonoBehaviour {
	[SerializeField]
	protected float speed;
	[SerializeField]
	protected float radius;
	float angle;
	[SerializeField]
	protected float rotationAngle;

	void Start() {
		angle = rotationAngle;
	}

	void Update() {
		// This evaluates left to right as (speed*deltaTime/2)*π*radius degrees, so speed 2, a
		// frame of 0.1 s and radius 1 give about 0.314.
		var angularOffset = speed * Time.deltaTime / 2 * Mathf.PI * radius;
		transform.Rotate(0,angularOffset,0);
		var addPosition = new Vector3(
			 radius * (Mathf.Sin((angle + angularOffset) * Mathf.Deg2Rad) - Mathf.Sin(angle * Mathf.Deg2Rad)),
			 0,
			 radius * (Mathf.Cos((angle + angularOffset) * Mathf.Deg2Rad) - Mathf.Cos(angle * Mathf.Deg2Rad)));
		angle += angularOffset;
		transform.localPosition += addPosition;

	}
}
