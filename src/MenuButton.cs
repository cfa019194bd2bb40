/*
 * Base for the 3D menu buttons that AlignMenuCamera focuses by gaze and clicks. Start calls
 * OnStart, which subclasses use for their set-up. Focus and Unfocus run OnFocus and OnUnfocus; by
 * default a focused button is shown a tenth larger than its size at Awake. Click runs OnClick and
 * then raises OnButtonClick, and it does not check enabled: subclasses that must ignore clicks
 * while disabled test it in OnClick. AlignPosition and AlignDirection are the point and facing a
 * menu camera aligns to, the button's own unless a subclass names another.
 */
using System;
using UnityEngine;

namespace Oblerio
{
	public class MenuButton : MonoBehaviour
	{
		public event Action<MenuButton> OnButtonClick;

		Vector3 scale;

		public virtual Vector3 AlignPosition
		{
			get { return transform.position; }
		}

		public virtual Vector3 AlignDirection
		{
			get { return transform.forward; }
		}

		protected virtual void Awake()
		{
			scale = transform.localScale;
		}

		protected virtual void Start()
		{
			OnStart();
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnClick()
		{
		}

		protected virtual void OnFocus()
		{
			transform.localScale = scale * 1.1f;
		}

		protected virtual void OnUnfocus()
		{
			transform.localScale = scale;
		}

		public void Focus()
		{
			OnFocus();
		}

		public void Unfocus()
		{
			OnUnfocus();
		}

		public void Click()
		{
			OnClick();

			if(OnButtonClick != null)
				OnButtonClick(this);
		}
	}
}
