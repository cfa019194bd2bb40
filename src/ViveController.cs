using UnityEngine;

public class ViveController : MonoBehaviour
{
	// Use this for initialization
	protected virtual void Start ()
	{
	
	}
}
