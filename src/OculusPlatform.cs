/*
 * Initializes the Oculus Platform SDK on start, keeps the object across scenes and asks
 * asynchronously whether the user is entitled to the app. An error reply switches the game to the
 * OculusEntitlementsError scene.
 */
using UnityEngine;
using Oculus.Platform;
using Oculus.Platform.Models;

namespace Oblerio
{
	public class OculusPlatform : MonoBehaviour
	{
		void Start()
		{
			DontDestroyOnLoad(this.gameObject);

			Core.Initialize();

			CheckEntitlements();
		}

		void CheckEntitlements()
		{
			Oculus.Platform.Entitlements.IsUserEntitledToApplication().OnComplete(CheckEntitlementsComplete);
		}

		void CheckEntitlementsComplete(Message msg)
		{
			if (msg.IsError)
			{
				Game.ChangeScene("OculusEntitlementsError");
			}
			else
			{
				// Authorized User
			}
		}
	}
}
