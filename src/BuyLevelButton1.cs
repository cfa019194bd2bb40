/*
 * Starts the level only when its SKU is owned; otherwise it opens the purchase menu, and on
 * success it relabels the button's Time and Price texts.
 */
using UnityEngine;

namespace Oblerio
{
    public class BuyLevelButton1 : StartGameButton
    {
        protected override void OnStart()
        {
            base.OnStart();
            // OnClick reads store, so it is set during start-up, before any click.
            store = FindObjectOfType<StoreManager>();
        }
        protected override void OnClick()
        {
            if (store.IsBuyed(SKU))
            {
                base.OnClick();
            }
            else
            {
                PurchaseMenu.Show(SKU, PurchaseMenuCallback);
            }
        }

        private void PurchaseMenuCallback(bool success)
        {
            if (success)
            {
                SetText("Time", "NEW");
                SetText("Price", string.Empty);
            }
        }
    }
}
