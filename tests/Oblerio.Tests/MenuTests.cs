/*
 * Tests of menus and their input: how the standalone and mobile inputs turn buttons, keys, the
 * mouse, the pad and axes into named actions, how a gazed button is focused and clicked, the
 * purchase menu a level button opens, the pause menu, and gamepad calibration. Each test builds
 * its objects with Make, which creates them inactive, lets the caller set fields, fills the
 * remaining component fields with child objects and only then activates them, so start-up code
 * finds every field set. Tap holds a key for one frame and releases it for one, which counts as a
 * single click. The constructor clears the cached gamepad mapping before each test.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Oblerio.Tests
{
    public class MenuTests : Scene
    {
        public MenuTests()
        {
            ForgetMapping();
        }

        // As a restart of the game: the mapping is read from PlayerPrefs again on its next use.
        static void ForgetMapping()
        {
            // The field is private and static, so reflection reaches it, and setting it to null
            // needs no instance.
            typeof(GamepadMapping).GetField("current", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }

        // A component whose null component fields get blank child objects, as a scene would fill them.
        static T Make<T>(System.Action<T> set = null) where T : Component
        {
            // The object starts inactive so its start-up runs only at the SetActive(true) below,
            // once every field has been filled.
            var go = new GameObject(typeof(T).Name);
            go.SetActive(false);
            var c = go.AddComponent<T>();
            // The caller's setter runs before the filling loop, so any field it sets is no longer
            // null and is left alone.
            set?.Invoke(c);
            // Fields whose type is abstract are skipped because AddComponent cannot create an
            // abstract type.
            foreach (var f in typeof(T).GetFields())
                if (f.GetValue(c) == null && typeof(Component).IsAssignableFrom(f.FieldType) && !f.FieldType.IsAbstract)
                {
                    var child = new GameObject(f.Name);
                    child.transform.SetParent(go.transform, false);
                    // A Transform cannot be added as a component, since every GameObject already
                    // has one, so the child's own transform is used instead.
                    f.SetValue(c, f.FieldType == typeof(Transform) ? child.transform : child.AddComponent(f.FieldType));
                }
            go.SetActive(true);
            return c;
        }

        static void Tap(KeyCode key)
        {
            // Pressed for one frame and released for the next: the press edge and the release edge
            // each get a frame of their own.
            Input.SetKey(key, true);
            Frames(1);
            Input.SetKey(key, false);
            Frames(1);
        }

        [Fact]
        public void J09_Standalone_and_mobile_inputs_fill_actions_from_buttons_keys_mouse_pad_and_axes()
        {
            // The spawner is added once before the scene change and once after. The same
            // PlayerInput instance is found afterwards, so the second spawner does not replace the
            // input that survived the change.
            Add<InputManagerSpawner>();
            var input = Object.FindObjectOfType<TpsStandalonePlayerInput>();
            Game.ChangeScene("MainMenu");
            Frames(1);
            Add<InputManagerSpawner>();
            Assert.Same(input, Object.FindObjectOfType<PlayerInput>());
            Input.SetButton("Weapon", true);
            Input.SetAxis("LookVertical", -1f);
            // The "Weapon" button is read as the SwitchWeapon action, and the LookVertical axis
            // passes through at its raw value of -1.
            Assert.True(PlayerInput.GetAction("SwitchWeapon").WasPressed);
            Assert.Equal(-1f, PlayerInput.GetAxis("LookVertical").Value);
            Input.SetButton("Weapon", false);
            Input.SetAxis("LookVertical", 0);

            Add<TpsMobilePlayerInput>();
            Frames(1);
            var jump = PlayerInput.GetAction("Jump");
            Input.SetKey(KeyCode.Space, true);
            Frames(1);
            // On the frame Space goes down, Jump is both newly pressed and held, and Click is
            // newly pressed too.
            Assert.True(jump.WasPressed && jump.IsPressed && PlayerInput.GetAction("Click").WasPressed);
            Frames(1);
            // One frame later Space is still held, yet WasPressed is false: it is only true on the
            // frame the key goes down.
            Assert.False(jump.WasPressed);
            Input.SetKey(KeyCode.Space, false);
            Input.SetButton("RightTrigger", true);
            Input.SetMouseButton(1, true);
            Input.SetAxis("Horizontal", 0.5f);
            Frames(1);
            // The right trigger button gives Shoot, the right mouse button (index 1) gives Zoom,
            // and the Horizontal axis gives MoveHorizontal at the same 0.5.
            Assert.True(PlayerInput.GetAction("Shoot").IsPressed && PlayerInput.GetAction("Zoom").IsPressed);
            Assert.False(jump.IsPressed);
            Assert.Equal(0.5f, PlayerInput.GetAxis("MoveHorizontal").Value);
            Input.SetButton("RightTrigger", false);
            Input.SetMouseButton(1, false);
            Input.SetAxis("Horizontal", 0);
        }

        static T Button<T>(float x, System.Action<T> set = null) where T : MenuButton
        {
            // The button sits at depth 5 on the z axis, with a BoxCollider added inside the setter
            // so the collider exists before the button starts up.
            return Make<T>(b =>
            {
                b.transform.position = new Vector3(x, 0, 5);
                b.gameObject.AddComponent<BoxCollider>();
                set?.Invoke(b);
            });
        }

        [Fact]
        public void J10_Gaze_focuses_a_menu_button_Click_runs_it_and_a_held_Click_fills_the_progress()
        {
            Add<TpsMobilePlayerInput>();
            Add<CameraSpawn>();
            Add<AlignMenuCamera>();
            var soon = Button<ComingSoonButton>(0);
            MenuButton clicked = null;
            soon.OnButtonClick += b => clicked = b;
            Frames(3);
            // After three frames the gazed button shows its focus image.
            Assert.True(soon.Image.gameObject.activeSelf);
            Tap(KeyCode.Space);
            Assert.Same(soon, clicked);
            // At y = 10 the button is moved off the gaze, and within ten frames its focus image is
            // hidden again.
            soon.transform.position = new Vector3(0, 10, 5);
            Frames(10);
            Assert.False(soon.Image.gameObject.activeSelf);

            var progress = Make<ProgressImage>();
            progress.Image.fillAmount = 0;
            int done = 0;
            progress.OnComplete += () => done++;
            Input.SetKey(KeyCode.Space, true);
            Frames(30);
            // Holding Space for 30 frames leaves the fill near one half, so a full fill takes
            // about 60 frames. The 70 frames in all are enough for it to complete exactly once and
            // then disable the component.
            Assert.InRange(progress.Image.fillAmount, 0.4f, 0.6f);
            Frames(40);
            Input.SetKey(KeyCode.Space, false);
            Assert.Equal(1, done);
            Assert.False(progress.enabled);
        }

        class PaidStore : StoreManager
        {
            /// <summary>
            /// This store has no SKU info, reports every SKU as bought, and does nothing on
            /// Purchase, so a level click should go straight to loading the level.
            /// </summary>
            public override SkuInfo GetSkuInfo(string sku) { return null; }
            public override bool IsBuyed(string sku) { return true; }
            public override void Purchase(string sku, string payload, System.Action<bool, string> callback) { }
        }

        // The menu scene of a level button with this SKU; the player gazes at the button and clicks it.
        static PurchaseMenu ClickLevel<T>(string sku) where T : StoreManager
        {
            Add<TpsMobilePlayerInput>();
            Add<CameraSpawn>();
            // The menu gets its camera aligner from the setter. Make then fills every other null
            // component field of the menu, such as its texts and error panels.
            var menu = Make<PurchaseMenu>(m => m.CameraAligner = Add<AlignMenuCamera>());
            Add<T>();
            Button<BuyLevelButton1>(0, b => { b.SKU = sku; b.Level = "SP-01-2"; });
            // The three frames let the camera and input start and the gaze settle on the button
            // before the click.
            Frames(3);
            Tap(KeyCode.Space);
            return menu;
        }

        [Fact]
        public void J11_Unbought_level_opens_the_purchase_menu_the_unpaid_store_refuses_and_Back_closes_it()
        {
            var menu = ClickLevel<StoreManagerOpenIAB>("level_002");
            Assert.True(menu.gameObject.activeSelf);
            // The unbought SKU opens the menu with its price filled in from the store.
            Assert.Equal("0.99 USD", menu.PriceText.text);
            // This second click buys through the store. The error panel appears within 40 frames,
            // and Escape then closes the menu without the level being loaded.
            Tap(KeyCode.Space);
            Frames(40);
            Assert.True(menu.PurchaseError.gameObject.activeSelf);
            Assert.Contains("takes no payment", menu.PurchaseErrorText.text);
            Tap(KeyCode.Escape);
            Assert.False(menu.gameObject.activeSelf);
            Assert.DoesNotContain("Load scene SP-01-2", Log);
        }

        [Fact]
        public void J11_Unknown_SKU_shows_not_available_where_Click_buys_nothing()
        {
            var menu = ClickLevel<StoreManagerOpenIAB>("level_999");
            Tap(KeyCode.Space);
            Frames(40);
            Assert.True(menu.BillingNotSupported.gameObject.activeSelf);
            // The unknown SKU ends on the not-available panel, and Purchase is never logged, so
            // clicking does not start a purchase.
            Assert.DoesNotContain(Log, l => l.StartsWith("StoreManagerOpenIAB.Purchase"));
            Tap(KeyCode.Escape);
            Assert.False(menu.gameObject.activeSelf);
        }

        [Fact]
        public void J11_Bought_level_starts_without_the_purchase_menu()
        {
            var menu = ClickLevel<PaidStore>("level_002");
            // The extra frame lets the level load run after the click.
            Frames(1);
            Assert.False(menu.gameObject.activeSelf);
            Assert.Contains("Load scene SP-01-2", Log);
        }

        [Fact]
        public void J12_Pause_key_opens_the_pause_menu_and_a_gazed_unpause_button_closes_it()
        {
            // The camera type is switched to Cardboard for this test and set back to Standart at
            // its end.
            GameConfig.Data.CameraType = CameraSpawn.CameraType.Cardboard;
            Add<InputManagerSpawner>();
            Add<CameraSpawn>();
            Make<PauseMenuSpawn>(s => s.Prefab = Resources.Load<GameObject>("PauseMenu"));
            Frames(3);
            var menu = Object.FindObjectOfType<PauseMenu>();
            var resume = menu.transform.Find("Resume");
            Assert.False(resume.gameObject.activeSelf);
            Input.SetButton("Pause", true);
            Frames(1);
            Input.SetButton("Pause", false);
            // Twenty frames after the Pause press, time is frozen and the Resume button is shown
            // and focused, with its scale above 1.
            Frames(20);
            Assert.Equal(0f, Time.timeScale);
            Assert.True(resume.gameObject.activeSelf);
            Assert.True(resume.localScale.x > 1f);
            Assert.Contains("[Cardboard stand-in] head tracking recentered", Log);
            // A Click with Resume under the gaze restores the time scale to 1 and hides the
            // button.
            Input.SetButton("Click", true);
            Frames(1);
            Input.SetButton("Click", false);
            Frames(3);
            Assert.Equal(1f, Time.timeScale);
            Assert.False(resume.gameObject.activeSelf);
            GameConfig.Data.CameraType = CameraSpawn.CameraType.Standart;
        }

        [Fact]
        public void J13_GamepadCalibration_binds_five_buttons_saves_the_mapping_and_goes_on()
        {
            // A mobile platform with one joystick named "Pad" makes the calibration show its view.
            Application.isMobilePlatform = true;
            Input.SetJoystickNames("Pad");
            try
            {
                var cal = Make<GamepadCalibration>();
                cal.GamePadIcon = Make<GamePadIcon>();
                Frames(2);
                Assert.True(cal.CalibrationVew.gameObject.activeSelf);
                Tap(KeyCode.JoystickButton0);
                Frames(1);
                var icon = cal.GamePadIcon;
                // The first button binds the first action: its icon turns dark while the second
                // action's icon does not.
                Assert.Equal(icon.DarkColor, icon.Action1.color);
                Assert.NotEqual(icon.DarkColor, icon.Action2.color);
                // JoystickButton1 comes twice. The repeat is refused with the used-button warning,
                // so the bound buttons so far are 0, 1, 2 and 3, and JoystickButton7 becomes the
                // fifth.
                foreach (var key in new[] { KeyCode.JoystickButton1, KeyCode.JoystickButton1, KeyCode.JoystickButton2, KeyCode.JoystickButton3 })
                    Tap(key);
                Assert.True(cal.ButtonUsedWarningText.enabled);
                Tap(KeyCode.JoystickButton7);
                // With the fifth binding the calibration disables itself, loads the next scene and
                // saves a mapping that names "Start".
                Assert.False(cal.enabled);
                Assert.Contains(Log, l => l.StartsWith("Load scene"));
                Assert.Contains("\"Start\"", PlayerPrefs.GetString("settings.input.gamepad.mapping"));
            }
            finally
            {
                Application.isMobilePlatform = false;
                Input.SetJoystickNames();
            }
            // The cached mapping is forgotten so the mobile input reads the saved one.
            // JoystickButton2 was the third button bound and now gives Shoot.
            ForgetMapping();
            Add<TpsMobilePlayerInput>();
            Input.SetKey(KeyCode.JoystickButton2, true);
            Frames(1);
            Assert.True(PlayerInput.GetAction("Shoot").IsPressed);
            Input.SetKey(KeyCode.JoystickButton2, false);
        }

        [Fact]
        public void J13_Pad_lost_after_the_first_button_leaves_no_partial_mapping_to_skip_with()
        {
            Application.isMobilePlatform = true;
            try
            {
                // Both calibration variants run the same steps: one button is bound, the pad is
                // removed for 61 frames, then plugged back in for 61 frames, and JoystickButton0
                // is pressed again.
                foreach (bool full in new[] { false, true })
                {
                    Input.SetJoystickNames("Pad");
                    var icon = Make<GamePadIcon>();
                    Component cal = full ? Make<GamepadCalibrationFull>(c => c.GamePadIcon = icon) : Make<GamepadCalibration>(c => c.GamePadIcon = icon);
                    Frames(2);
                    Tap(KeyCode.JoystickButton0);
                    Input.SetJoystickNames();
                    Frames(61);
                    Input.SetJoystickNames("Pad");
                    Frames(61);
                    Tap(KeyCode.JoystickButton0);
                    // No scene load follows, so a mapping with only one button bound does not let
                    // the calibration be passed.
                    Assert.DoesNotContain(Log, l => l.StartsWith("Load scene"));
                    // Each variant's calibration is destroyed so it cannot react during the next
                    // variant.
                    Object.Destroy(cal.gameObject);
                }
            }
            finally
            {
                Application.isMobilePlatform = false;
                Input.SetJoystickNames();
            }
        }
    }
}
