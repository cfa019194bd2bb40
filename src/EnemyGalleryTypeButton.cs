/*
 * Lets the player pick the gallery's enemy type. At start the default button sets the spawner's
 * type and recolors the type buttons started before it. A click while no wave runs sets the type to this button's and recolors every type button:
 * the active color for the match, the inactive color for the rest.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Oblerio
{
    public class EnemyGalleryTypeButton : EnemyGalleryButton
    {
        public EnemyType EnemyType;
        private EnemyGalleryTypeButton[] buttons;

        protected override void Start()
        {
            base.Start();
            // The buttons are gathered once at start, so buttons created later are not recolored.
            buttons = FindObjectsOfType<EnemyGalleryTypeButton>();
            if (IsDefault)
            {
                Spawner.EnemyType = EnemyType;
                foreach (EnemyGalleryTypeButton btn in this.buttons)
                    if (btn.Spawner != null) btn.OnTypeChange(); // the buttons started before this one
            }
            OnTypeChange();
        }

        private void OnTypeChange()
        {
            if (EnemyType == Spawner.EnemyType)
            {
                Background.color = Spawner.ActiveColor;
            }
            else
            {
                Background.color = Spawner.InactiveColor;
            }
        }

        protected override void OnClick()
        {
            if (this.Spawner.IsEnabled)
            {
                Spawner.EnemyType = this.EnemyType;
                foreach (EnemyGalleryTypeButton btn in this.buttons)
                {
                    btn.OnTypeChange();
                }
            }
        }
    }
}
