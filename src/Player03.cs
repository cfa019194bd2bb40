/*
 * Animates a character from the Horizontal and Vertical axes. Input longer than 1 is normalised,
 * so (1,0,1) becomes length 1. Its squared length, from 0 to 1, drives the speed parameter. The
 * body turns gradually toward the input direction taken in its own local frame.
 */
using UnityEngine;

namespace Oblerio
{
public class Player03 : MonoBehaviour
{
	Animator anim;

    public Transform CameraDirection;

	void Start()
	{
	    anim = GetComponent<Animator>();
	}

	void Update()
	{
	    Vector3 currentMoveDirection = new Vector3(Input.GetAxis("Horizontal"), 0.0f, Input.GetAxis("Vertical"));

	    if (currentMoveDirection.sqrMagnitude > 1.0f)
	        currentMoveDirection.Normalize();

        anim.SetFloat("speed", currentMoveDirection.sqrMagnitude);

        Vector3 worldDirection = transform.TransformVector(currentMoveDirection);

        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(worldDirection), Time.deltaTime * 1f);
	}
}
}
