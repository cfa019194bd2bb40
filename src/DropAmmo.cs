/*
 * Listens for the local player's death and, if they carried enough ammo, spawns a pooled pickup
 * where they fell. The pickup grows in, shows a draining counter on a pooled canvas for about ten
 * seconds, then shrinks and goes back to the pool. The coroutine, the pickup's release callback
 * and OnDestroy share the pickup and canvas references, and the helpers null each reference after
 * releasing it so they never release the same object twice.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class DropAmmo : MonoBehaviour
    {
        private AmmoRestore ammo_restore;
        private AmmoPickup spawned_pickup;
        private PoolItem spawned_canvas;

        void Start()
        {
            ammo_restore = GetComponent<AmmoRestore>();
            FindObjectOfType<GameSession>().OnLocalPlayerDead += OnLocalPlayerDead;
        }

        private void OnDestroy()
        {
            ReleasePickup();
            ReleaseCanvas();
        }

        private void OnLocalPlayerDead(LocalPlayer player)
        {
            // Without an AmmoRestore any ammo counts; with one, the count must exceed its MinAmmo.
            if ((ammo_restore == null && player.Shoot.AmmoCount > 0) ||
                (ammo_restore != null && player.Shoot.AmmoCount > ammo_restore.MinAmmo))
            {
                StartCoroutine(Drop(player.transform.position, player.Shoot.AmmoCount));
            }
        }

        private IEnumerator Drop(Vector3 player_pos, int ammo_count)
        {
            // The pickup appears one unit above the player's position.
            spawned_pickup = (AmmoPickup)PoolManager.Pool("AmmoPickup3", player_pos + Vector3.up, Quaternion.identity);

            // i rises by 3 per second, so the pickup grows from zero to full size in about a third
            // of a second.
            for (float i = 0; i < 1f; i += Time.deltaTime * 3f)
            {
                spawned_pickup.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, i);
                yield return null;
            }

            spawned_canvas = PoolManager.Pool("DropAmmoCanvas", player_pos + Vector3.up * 4f, Quaternion.identity);

            // If the pickup is released elsewhere, clearing the reference stops the drain and
            // shrink loops below, and the canvas goes with it.
            spawned_pickup.OnRelease += obj =>
            {
                spawned_pickup.transform.localScale = Vector3.one;
                spawned_pickup = null;
                ReleaseCanvas();
            };

            spawned_pickup.AmmoCount = ammo_count;

            Text counter_text = spawned_canvas.GetComponentInChildren<Text>();
            counter_text.text = ammo_count.ToString();

            // i falls by a tenth per second, so the drain takes about ten seconds; with 30 ammo, i
            // = 0.5 gives 15.
            for (float i = 1f; i >= 0; i -= Time.deltaTime / 10f)
            {
                if (spawned_pickup == null)
                {
                    break;
                }

                spawned_pickup.AmmoCount = (int)(ammo_count * i);
                counter_text.text = spawned_pickup.AmmoCount.ToString();

                yield return null;
            }

            // Reached with a live pickup only when nobody released it during the drain, so it
            // shrinks away and is released here.
            if (spawned_pickup != null)
            {
                ReleaseCanvas();

                for (float i = 0; i < 1f; i += Time.deltaTime * 3f)
                {
                    if (spawned_pickup != null)
                    {
                        spawned_pickup.transform.localScale = Vector3.Lerp(Vector3.one, Vector3.zero, i);
                    }
                    else
                    {
                        break;
                    }

                    yield return null;
                }

                ReleasePickup();
            }
        }

        private void ReleasePickup()
        {
            if (spawned_pickup != null)
            {
                spawned_pickup.Release();
                spawned_pickup = null;
            }
        }

        private void ReleaseCanvas()
        {
            if (spawned_canvas != null)
            {
                spawned_canvas.Release();
                spawned_canvas = null;
            }
        }
    }
}
