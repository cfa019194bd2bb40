/*
 * Activates each object in Objects in order. Its name is logged two seconds before it is
 * activated, so each step takes four seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

namespace Oblerio
{
    public class StepByStepActivation : MonoBehaviour
    {
        public Text LogText;
        public GameObject[] Objects;

        IEnumerator Start ()
        {
            foreach (var o in Objects)
            {
                yield return new WaitForSeconds(2f);
                LogText.text += o.name + "\n";

                yield return new WaitForSeconds(2f);
                o.SetActive(true);
            }
        }
    }
}
