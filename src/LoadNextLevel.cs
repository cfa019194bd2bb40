/*
 * Waits Delay seconds of scaled game time after the object starts, then calls Game.NextScene.
 */
using System.Collections;
using UnityEngine;

namespace Oblerio
{
    public class LoadNextLevel : MonoBehaviour
    {
        public float Delay;

        IEnumerator Start()
        {
            yield return new WaitForSeconds(Delay);
            Game.NextScene();
        }
    }
}
