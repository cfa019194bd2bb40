using UnityEngine;

public class MoveTouch : ViveController
{
	// Update is called once per frame
	void Update ()
	{

	}
}
