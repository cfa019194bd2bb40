/*
 * On-screen message log reached through the static Write methods, which run a coroutine on the
 * single Instance. Each message becomes a row inserted at the top. sort_list stacks the rows
 * downward and fades them, the oldest row beyond MessageLimit is dropped, and each row removes
 * itself after its show time. Enabling the canvas clears all rows.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace Oblerio
{
	public class HudLogCanvas : MonoBehaviour
	{
		public HudLogRow	HudLogRowPrefab;
		public float		PositionLerp = 10f;
		public int			MessageLimit = 4;

		private List<HudLogRow>			rows = new List<HudLogRow>();
		/// <summary>
		/// Set in Awake; until then the static Write calls do nothing.
		/// </summary>
		private static HudLogCanvas		Instance;

		// ------------------------------------------------------------------------
		// Awake
		// ------------------------------------------------------------------------
		void Awake()
		{
			Instance = this;
		}

		// ------------------------------------------------------------------------
		// OnEnable
		// ------------------------------------------------------------------------
		void OnEnable()
		{
			foreach(HudLogRow row in rows)
			{
				Destroy(row.gameObject);
			}
			rows.Clear();
		}

		// ------------------------------------------------------------------------
		// write
		// ------------------------------------------------------------------------
		private IEnumerator Write(string msg, float show_time)
		{
			HudLogRow new_row = Instantiate<HudLogRow>(Instance.HudLogRowPrefab);
			new_row.transform.SetParent(Instance.transform, false);
			new_row.Text.text = msg.ToString();
			new_row.Time = Time.time + show_time;
			Instance.rows.Insert(0, new_row);

			// wait until new row is instanciated
			yield return null;

			// The one-frame wait lets HudLogRow.Start fill in Image and InitPanelAlpha, which this
			// layout reads.
			sort_list();

			// remove last row if too many
			if(Instance.rows.Count > MessageLimit)
			{ 
				// Rows are newest-first, so with a limit of 4 a fifth row sits at index 4, and
				// that oldest row is removed.
				HudLogRow last_row = Instance.rows[MessageLimit];
				Destroy(last_row.gameObject);
				Instance.rows.Remove(last_row);
			}

			// wait and remove new row
			yield return new WaitForSeconds(show_time);
			// The row may already be gone, dropped over the limit or cleared in OnEnable, so it is
			// checked before removal.
			if (Instance.rows.Contains(new_row) == true)
			{
				Instance.rows.Remove(new_row);
				Destroy(new_row.gameObject);
				sort_list();
			}
		}

		// ------------------------------------------------------------------------
		// sort_list
		// ------------------------------------------------------------------------
		private void sort_list()
		{
			HudLogRow prev_row = null;
			for (int i = 0; i < Instance.rows.Count; i++)
			{
				HudLogRow row = Instance.rows[i];

				RectTransform rt = row.transform as RectTransform;
				Vector3 pos = rt.localPosition;

				if (prev_row == null)
				{
					pos.y = 0f;
				}
				else
				{
					// Each row sits one row height below the row above it, starting at y 0 for the
					// newest.
					pos.y = prev_row.transform.localPosition.y - (prev_row.transform as RectTransform).rect.height;
				}
				rt.localPosition = pos;

				Color color = row.Image.color;
				// Fades by 0.1 per place: with a base alpha of 0.8, the fourth row (index 3) gets
				// 0.5.
				color.a = row.InitPanelAlpha - 0.1f * i;
				row.Image.color = color;

				prev_row = row;
			}
		}

		// ------------------------------------------------------------------------
		// FixedUpdate
		// ------------------------------------------------------------------------
		void FixedUpdate()
		{
		}

		// ------------------------------------------------------------------------
		// write
		// ------------------------------------------------------------------------
		public static void Write(object msg)
		{
			Write(msg, 8f);
		}

		// ------------------------------------------------------------------------
		// write
		// ------------------------------------------------------------------------
		public static void Write(object msg, float show_time)
		{
			if (Instance == null || msg == null)
			{
				return;
			}

			Instance.StartCoroutine(Instance.Write(msg.ToString(), show_time));
		}
	} // class HudLogCanvas
} // namespace Oblerio
