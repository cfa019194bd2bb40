/*
 * Fills each Section from the scene by testing objects against the world-space bounding boxes of
 * the section's colliders. CalcSections gathers every section, renderer, member and canvas once,
 * then fills each section's Renderers, Sections, Members and Canvases in turn; ExpandSections can
 * later widen each neighbour list by one hop. Each pass replaces the section's array rather than
 * adding to it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Oblerio
{
	public class SectionTools
	{
		/// <summary>
		/// Recalculates sections
		/// </summary>
		public static void CalcSections()
        {
                // Find all sections
                var sections = GameObject.FindObjectsOfType<Section>();
                // These scene-wide lists are fetched once and reused for every section.
                var all_renders = GameObject.FindObjectsOfType<Renderer>();
                var all_members = GameObject.FindObjectsOfType<SectionMember>();
                var all_canvases = GameObject.FindObjectsOfType<Canvas>();

                foreach (var sec in sections)
                {
                    find_renders(sec, all_renders);
                    find_sections(sec, sections);
                    find_members(sec, all_members);
                    find_canvases(sec, all_canvases);
                }
        }

		public static void ExpandSections()
		{
			var sections = GameObject.FindObjectsOfType<Section>();
			// New lists are gathered here and assigned only after all are built, so each expansion
			// reads the neighbour lists as they stood before the call; e.g. A [B] with B [C] gives
			// A [B, C], with no further hop through C.
			var dic = new Dictionary<Section, List<Section>>();
			foreach (var sec in sections)
			{
				var cur = new List<Section>(sec.Sections);
				dic.Add(sec, cur);
				foreach (var loop in sec.Sections)
				{
					foreach (var loop2 in loop.Sections)
					{
						if (loop2 != sec && !cur.Contains(loop2))
							cur.Add(loop2);
					}
				}

			}
			foreach (var pair in dic)
			{
				pair.Key.Sections = pair.Value.ToArray();
			}
		}


		static void find_renders(Section sec, Renderer[] all_renders)
		{
			List<Renderer> temp_renderers = new List<Renderer>();
			var colliders = sec.GetComponents<Collider>();
			foreach (var col in colliders)
			{
				Bounds b = col.bounds;
				foreach (var ren in all_renders)
				{
					// Renderers skipped are those on the "Ignore Sections" layer, tagged Player,
					// carrying a SectionMember (handled by find_members), or drawing lines or
					// particles.
					if (ren.gameObject.layer == LayerMask.NameToLayer("Ignore Sections"))
						continue;
					if (ren.CompareTag("Player"))
						continue;
					if (ren.GetComponent<SectionMember>() != null)
						continue;
					if (ren is LineRenderer || ren is ParticleRenderer || ren is ParticleSystemRenderer)
						continue;
					// A renderer counts only if all eight corners of its world bounding box lie
					// inside this collider's box, so one straddling the edge is left out.
					bool contains = true;
					var points = get_bounds_points(ren.bounds);
					foreach (var p in points)
						contains &= b.Contains(p);
					if (contains)
						temp_renderers.Add(ren);
				}
			}
			sec.Renderers = temp_renderers.ToArray();
		}

		static void find_sections(Section sec, Section[] all_sections)
		{
			// With auto update off, the section keeps its existing Sections array.
			if (!sec.AutoUpdateNearSesions)
				return;
			List<Section> temp_sub_sections = new List<Section>();

			var my_colliders = sec.GetComponents<Collider>();
			foreach (var sec2 in all_sections)
			{
				if (sec2 == sec)
					continue;
				// Sections are neighbours when any collider box of one overlaps any collider box
				// of the other.
				bool intersect = false;
				var colliders = sec2.GetComponents<Collider>();
				foreach (var my in my_colliders)
				{
					foreach (var col in colliders)
					{
						intersect |= my.bounds.Intersects(col.bounds);
					}
				}
				if (intersect)
					temp_sub_sections.Add(sec2);
			}
			sec.Sections = temp_sub_sections.ToArray();
		}

		static void find_members(Section sec, SectionMember[] members)
		{
			List<SectionMember> temp_members = new List<SectionMember>();
			var colliders = sec.GetComponents<Collider>();
			foreach (var member in members)
			{
				if (member.IgnoreSections)
					continue;
				// A link overrides position: a linked member joins only its linked section,
				// wherever it stands.
				if (member.LinkToSection != null)
				{
					if (member.LinkToSection == sec)
						temp_members.Add(member);
					continue;
				}

				// Unlinked members are tested by their transform position, not their renderer
				// bounds.
				foreach (var col in colliders)
				{
					if (col.bounds.Contains(member.transform.position))
						temp_members.Add(member);
				}
			}
			sec.Members = temp_members.ToArray();
		}

		static void find_canvases(Section sec, Canvas[] canvases)
		{
			List<Canvas> temp_renderers = new List<Canvas>();
			var colliders = sec.GetComponents<Collider>();
			foreach (var col in colliders)
			{
				Bounds b = col.bounds;
				foreach (var can in canvases)
				{
					// Canvases carrying a SectionMember are left to find_members; the rest are
					// placed by transform position.
					if (can.GetComponent<SectionMember>() != null)
						continue;

					if (b.Contains(can.transform.position))
						temp_renderers.Add(can);
				}
			}
			sec.Canvases = temp_renderers.ToArray();
		}

		/// <summary>
		/// Returns the eight corners of the box: min, max and the six mixed combinations of their
		/// coordinates.
		/// </summary>
		static Vector3[] get_bounds_points(Bounds bounds)
		{
			return new Vector3[]
			{
				bounds.min,
				bounds.max,
				new Vector3(bounds.min.x,bounds.min.y,bounds.max.z),
				new Vector3(bounds.min.x,bounds.max.y,bounds.min.z),
				new Vector3(bounds.max.x,bounds.min.y,bounds.min.z),
				new Vector3(bounds.min.x,bounds.max.y,bounds.max.z),
				new Vector3(bounds.max.x,bounds.min.y,bounds.max.z),
				new Vector3(bounds.max.x,bounds.max.y,bounds.min.z),
			};
		}
	}
}
