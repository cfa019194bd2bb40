/*
 * Runs a single store purchase dialog that other code opens through the static Show, passing an
 * item id and a result callback. Start registers the one instance, hides it, and waits for the
 * store to report whether billing works, which picks the Ready or NotSupported state. While the
 * dialog is open, Update cancels on back or Escape unless a purchase is in progress, starts a
 * purchase on confirm in Ready, and drifts the dialog toward the player's camera. PurchaseCallback
 * either shows the store's error or closes the dialog and reports the result. OnApplicationPause
 * adds a short delayed reset for a purchase that gets no answer soon after resume.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
	public class PurchaseMenu : MonoBehaviour
	{
		public enum MenuState { NotSupported, Ready, InProgress, Error }

		/// <summary>
		/// Set in Start; Show returns without doing anything while it is null.
		/// </summary>
		private static PurchaseMenu Instance;

		public Text TitleText;
		public Text PriceText;
		public Text PurchaseErrorText;

		public Transform BillingSupported;
		public Transform BillingNotSupported;
		public Transform PurchaseError;

		public AlignMenuCamera CameraAligner;

		private PlayerInputAction ok_action;
		private PlayerInputAction cancel_action;
		private StoreManager store;
		private System.Action<bool> ShowCallback;
		private PlayerCamera camera;

		private string sku_str;

		/// <summary>
		/// Counts purchase starts so a delayed reset can tell whether a new purchase began after it
		/// was scheduled.
		/// </summary>
		private int purchase_counter;
		private Coroutine StopPurchaseCoroutine;

		private MenuState state;

		void Start()
		{
			Instance = this;

			// Closing also disables the GameObject, so Update does not run until Show opens the
			// dialog.
			Close();

			store = FindObjectOfType<StoreManager>();

			if(store != null)
			{
				store.OnBillingReady(delegate(bool supported)
				{
					if(supported)
					{
						SetState(MenuState.Ready);
					}
					else
					{
						SetState(MenuState.NotSupported);
					}
				});
			}

			ok_action = PlayerInput.GetAction("Click");
			cancel_action = PlayerInput.GetAction("Back");

			FindObjectOfType<CameraSpawn>().OnSpawn(delegate(PlayerCamera camera)
			{
				this.camera = camera;
			});
		}
		
		void Update()
		{
			// Back is ignored while InProgress, so a running purchase cannot be dismissed.
			if(state == MenuState.Error || state == MenuState.Ready || state == MenuState.NotSupported)
			{
				if(cancel_action.WasPressed || Input.GetKeyDown(KeyCode.Escape))
				{
					Cancel();
				}
			}

			if(state == MenuState.Ready)
			{
				if(ok_action.WasPressed && StoreManager.BillingSupported)
				{
					purchase_counter++;

					SetState(MenuState.InProgress);
					store.Purchase(sku_str, "My Payload", PurchaseCallback);
				}
			}

			// Follows the camera in x and y only, because z is overwritten with the dialog's own
			// depth.
			Vector3 position = camera.Position.position;
			position.z = transform.position.z;

			// Covers a fixed fraction of the remaining gap each frame: at 60 fps that is 5/60,
			// about 0.083 of it.
			transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime * 5.0f);
		}

		private void Cancel()
		{
			SetState(MenuState.Ready);

			sku_str = null;

			PurchaseError.gameObject.SetActive(false);

			Close();

			if(ShowCallback != null)
			{
				ShowCallback(false);
				ShowCallback = null;
			}
		}

		/// <summary>
		/// Only swaps which panel is visible; texts such as the price and error are set by the
		/// callers.
		/// </summary>
		private void SetState(MenuState new_state)
		{
			state = new_state;

			switch(state)
			{
			case MenuState.Error:
				BillingNotSupported.gameObject.SetActive(false);
				BillingSupported.gameObject.SetActive(false);
				PurchaseError.gameObject.SetActive(true);
				break;
			case MenuState.InProgress:
				BillingNotSupported.gameObject.SetActive(false);
				BillingSupported.gameObject.SetActive(true);
				PurchaseError.gameObject.SetActive(false);
				break;
			case MenuState.NotSupported:
				BillingNotSupported.gameObject.SetActive(true);
				BillingSupported.gameObject.SetActive(false);
				PurchaseError.gameObject.SetActive(false);
				break;
			case MenuState.Ready:
				BillingNotSupported.gameObject.SetActive(false);
				BillingSupported.gameObject.SetActive(true);
				PurchaseError.gameObject.SetActive(false);
				break;
			}
		}

		private void PurchaseCallback(bool success, string error)
		{
			Debug.Log("PurchaseCallback: " + success + " | " + purchase_counter);

			// A store answer cancels any pending resume reset so that reset cannot overwrite the
			// state set here.
			if(StopPurchaseCoroutine != null)
			{
				Debug.Log("StopCoroutine(StopPurchaseCoroutine)");

				StopCoroutine(StopPurchaseCoroutine);
				StopPurchaseCoroutine = null;
			}

			// A non-empty error keeps the dialog open in Error, where back closes it; an empty one
			// closes the dialog and reports success.
			if(!string.IsNullOrEmpty(error))
			{
				SetState(MenuState.Error);

				Instance.BillingSupported.gameObject.SetActive(false);
				PurchaseError.gameObject.SetActive(true);
				PurchaseErrorText.text = error;
			}
			else
			{
				SetState(MenuState.Ready);

				sku_str = null;

				Close();

				if(ShowCallback != null)
				{
					ShowCallback(success);
					ShowCallback = null;
				}
			}
		}

		/// <summary>
		/// Takes the counter value at resume. Example: with 3 captured, if Update starts purchase 4
		/// within 0.1 s the ids differ and nothing resets; otherwise the state returns to Ready.
		/// </summary>
		private System.Collections.IEnumerator StopPurchase(int purchase_id)
		{
			yield return new WaitForSeconds(0.1f);

			StopPurchaseCoroutine = null;

			if(purchase_counter == purchase_id)
			{
				Debug.Log("StopPurchaseCoroutine: purchase_counter == purchase_id");
				
				SetState(MenuState.Ready);
			}
			else
			{
				Debug.Log("StopPurchaseCoroutine: purchase_counter != purchase_id");
			}
		}

		void OnApplicationPause(bool is_paused)
		{
			Debug.Log("OnApplicationFocus: " + is_paused + " | " + purchase_counter);

			if(!is_paused)
			{
				if(StopPurchaseCoroutine != null)
				{
					StopCoroutine(StopPurchaseCoroutine);
				}

				StopPurchaseCoroutine = StartCoroutine(StopPurchase(purchase_counter));
			}
		}

		private void Open()
		{
			gameObject.SetActive(true);
			CameraAligner.enabled = false;
		}
		
		private void Close()
		{
			gameObject.SetActive(false);
			CameraAligner.enabled = true;
		}

		public static void Show(string sku_str, System.Action<bool> callback)
		{
			if(Instance == null)
				return;

			Instance.Open();

			SkuInfo info = Instance.store.GetSkuInfo(sku_str);

			// A missing SKU or a PriceValue of "0" shows the not-available panel instead, and the
			// callback is not kept.
			if(StoreManager.BillingSupported && info != null && info.PriceValue != "0")
			{
				Instance.PriceText.text = info.Price;
				Instance.sku_str = sku_str;
				Instance.ShowCallback = callback;
			}
			else
			{
				Instance.state = MenuState.NotSupported;
				Instance.BillingSupported.gameObject.SetActive(false);
				Instance.BillingNotSupported.gameObject.SetActive(true);
			}
		}
	}
}
