/*
 * A menu button that loads the scene named by Level when clicked; an empty Level loads nothing,
 * so the button can serve only its OnButtonClick listeners. OnStart writes the level's best time,
 * or NEW for a level never completed, into the child Text named "Time". SKU names the store item
 * that unlocks the level: subclasses that sell it (BuyLevelButton1) fill store and check the SKU
 * before they let the level start.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class StartGameButton : MenuButton
    {
        public string Level;
        public string SKU;

        protected StoreManager store;

        protected override void OnStart()
        {
            SetText("Time", MissionTimer.GetLevelTimeString(Level, "NEW"));
        }

        protected override void OnClick()
        {
            if (!string.IsNullOrEmpty(Level))
            {
                Game.ChangeScene(Level);
            }
        }

        /// <summary>
        /// Sets the Text of the direct child with that name; a button without the child is left as
        /// it is.
        /// </summary>
        protected void SetText(string child_name, string text)
        {
            var child = transform.Find(child_name);
            if (child != null)
            {
                child.GetComponent<Text>().text = text;
            }
        }
    }
}
