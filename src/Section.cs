/*
 * A visibility zone made of the object's trigger colliders. The section the player stands in and
 * its near Sections show their Renderers, Members and Canvases; every other section hides its own.
 * Entering a section's trigger shows it; Refresh shows the section holding the player (e.g. after a
 * respawn moves the player). The lists are baked by SectionTools.CalcSections, and
 * AutoUpdateNearSesions lets it replace Sections with the overlapping sections.
 */
using System;
using UnityEngine;

namespace Oblerio
{
	public class Section : MonoBehaviour
	{
		public Renderer[] Renderers;
		public Section[] Sections;
		public SectionMember[] Members;
		public Canvas[] Canvases;
		public bool AutoUpdateNearSesions = true;

		void OnTriggerEnter(Collider other)
		{
			if (other.CompareTag("Player"))
				show();
		}

		// With the player in no section, or no player, nothing changes.
		public static void Refresh()
		{
			var player = GameObject.FindGameObjectWithTag("Player");
			if (player == null)
				return;
			foreach (var sec in FindObjectsOfType<Section>())
			{
				foreach (var col in sec.GetComponents<Collider>())
				{
					if (col.bounds.Contains(player.transform.position))
					{
						sec.show();
						return;
					}
				}
			}
		}

		void show()
		{
			var sections = FindObjectsOfType<Section>();
			// Hiding comes first, so an object listed by a hidden and a shown section stays shown.
			foreach (var sec in sections)
				if (sec != this && Array.IndexOf(Sections, sec) < 0)
					sec.set_visible(false);
			set_visible(true);
			foreach (var sec in Sections)
				sec.set_visible(true);
		}

		void set_visible(bool visible)
		{
			foreach (var ren in Renderers)
				ren.enabled = visible;
			foreach (var can in Canvases)
				can.enabled = visible;
			foreach (var member in Members)
			{
				if (member.IsActive == visible)
					continue;
				if (visible)
					member.Active();
				else
					member.Deactive();
			}
		}
	}
}
