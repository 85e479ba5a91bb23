/*
 * What a player does, as the engine's input and screen would carry it: starts the game, clicks
 * buttons and touches, enters or drags objects by name, waits, presses the back key, and reads the
 * screen as text. Each action runs a frame after it, so new objects start before the next one.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Threading;
using Branovia.PotatoBaron.Game.Effects;
using Branovia.PotatoBaron.Game.Potato.View;
using Branovia.PotatoBaron.Game.Shop;
using Branovia.PotatoBaron.Game.Shop.View;
using Branovia.PotatoBaron.Game.Upgrades;
using Branovia.PotatoBaron.Library.Dialogs;
using Branovia.PotatoBaron.Library.Utils;
using Branovia.PotatoBaron.Library.View;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Player
    {
        private static ILookup<GameObject, GameObject> _children;

        /// <summary>Loads location_home; beforeFirstFrame (for the tests) may set stored values before its first frame.</summary>
        public static void Start(Action beforeFirstFrame = null)
        {
            EngineHost.SceneBuilder = Scenes.Build;
            SceneManager.LoadScene(Scenes.Names[0]);
            beforeFirstFrame?.Invoke();
            EngineHost.Frame();
        }

        /// <summary>
        /// Ends the scene's objects as Unity does when the application quits: their OnDisable and
        /// OnDestroy run in one last frame.
        /// </summary>
        public static void Quit()
        {
            foreach (var go in EngineHost.SceneObjects.Where(o => o.transform.parent == null))
                UnityEngine.Object.Destroy(go);
            EngineHost.Frame();
        }

        public static void Click(string name)
        {
            Find(name, true).GetComponent<Button>().onClick.Invoke();
            EngineHost.Frame();
        }

        public static void Touch(string name)
        {
            var go = Find(name);
            foreach (var h in Handlers<IPointerDownHandler>(go))
                h.OnPointerDown(Pointer(go, Vector2.zero));
            foreach (var h in Handlers<IPointerUpHandler>(go))
                h.OnPointerUp(Pointer(go, Vector2.zero));
            EngineHost.Frame();
        }

        public static void Enter(string name)
        {
            var go = Find(name);
            foreach (var h in Handlers<IPointerEnterHandler>(go))
                h.OnPointerEnter(Pointer(go, Vector2.zero));
            EngineHost.Frame();
        }

        /// <summary>
        /// Presses the object, drags it by dx, dy screen pixels and releases it.
        /// </summary>
        public static void Drag(string name, float dx, float dy)
        {
            var go = Find(name);
            foreach (var h in Handlers<IPointerDownHandler>(go))
                h.OnPointerDown(Pointer(go, Vector2.zero));
            foreach (var h in Handlers<IDragHandler>(go))
                h.OnDrag(Pointer(go, new Vector2(dx, dy)));
            foreach (var h in Handlers<IPointerUpHandler>(go))
                h.OnPointerUp(Pointer(go, Vector2.zero));
            EngineHost.Frame();
        }

        /// <summary>
        /// Runs frames at about 30 a second for the given time.
        /// </summary>
        public static void Wait(double seconds)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            do
            {
                EngineHost.Frame();
                Thread.Sleep(33);
            } while (DateTime.UtcNow < end);
        }

        public static void Back()
        {
            EngineHost.PressKey(KeyCode.Escape);
            EngineHost.Frame();
        }

        /// <summary>
        /// The screen as text: open dialogs topmost first, the task panel, the toast, then the rest.
        /// </summary>
        public static string Show()
        {
            NameRows();
            var active = EngineHost.SceneObjects.Where(o => o.activeInHierarchy).ToList();
            _children = active.Where(o => o.transform.parent != null).ToLookup(o => o.transform.parent.gameObject);
            var top = active.Where(o => o.GetComponent<Dialog>() != null || o.GetComponent<Toast>() != null).Reverse().ToList();
            var sb = new StringBuilder();
            foreach (var go in top)
            {
                sb.AppendLine("== " + (go.GetComponent<Toast>() != null ? "toast" : "dialog " + Name(go)));
                Describe(go, sb, top);
            }
            var tasks = active.Where(o => Name(o) == "task_parent").ToList();
            if (tasks.Any(t => _children[t].Any()))
                sb.AppendLine("== task panel");
            tasks.ForEach(t => Describe(t, sb, top));
            sb.AppendLine("== screen");
            foreach (var go in active.Where(o => o.transform.parent == null).Except(tasks).Except(top))
                Describe(go, sb, top);
            return sb.ToString();
        }

        private static void Describe(GameObject go, StringBuilder sb, List<GameObject> skip)
        {
            var row = go.GetComponent<Button>() != null || go.GetComponent<UpgradeShopItemView>() != null || go.GetComponent<PremShopItemView>() != null;
            var line = row ? Line(go) : Single(go);
            if (line != null)
                sb.AppendLine(line);
            if (!row)
                foreach (var child in _children[go].Except(skip))
                    Describe(child, sb, skip);
        }

        /// <summary>
        /// A button or a shop row on one line: its buttons by name, then its words.
        /// </summary>
        private static string Line(GameObject go)
        {
            var tree = Tree(go).ToList();
            var toggle = go.GetComponent<ToggleButton>();
            return string.Join(" ", tree.Where(o => o.GetComponent<Button>() != null).Select(o => "[" + Name(o) + "]"))
                + (toggle != null ? (toggle.IsChecked ? " on" : " off") : "")
                + string.Concat(tree.Select(o => o.GetComponent<Text>()?.text).Where(t => !string.IsNullOrEmpty(t)).Select(t => " | " + t.Replace("\n", " / ")));
        }

        private static string Single(GameObject go)
        {
            var text = go.GetComponent<Text>();
            if (text != null)
                return string.IsNullOrEmpty(text.text) ? null : Name(go) + ": " + text.text.Replace("\n", " / ");
            var potato = go.GetComponent<ActivePotatoView>();
            if (potato != null)
                return Name(go) + ": " + potato.StateItem?.State + (potato is PotatoFieldView ? At(go) : "");
            var effect = go.GetComponent<VideoEffectView>();
            if (effect != null)
                return Name(go) + ": " + effect.ViewState;
            if (go.GetComponent<FertiliserView>() != null)
                return Name(go) + At(go);
            return go.GetComponent<UpgradeView>() != null ? Name(go) : null;
        }

        /// <summary>
        /// The screen position in pixels, in the units drag takes.
        /// </summary>
        private static string At(GameObject go)
        {
            var scale = ViewUtils.ScreenHalfHeight * 2 / Screen.height;
            var p = go.transform.position;
            return string.Format(CultureInfo.InvariantCulture, " at ({0:0}, {1:0}) px", p.x / scale, p.y / scale);
        }

        private static IEnumerable<GameObject> Tree(GameObject go)
        {
            return new[] { go }.Concat(_children[go].SelectMany(Tree));
        }

        /// <summary>
        /// Shop rows come from one prefab, so their buttons are named after the row's item.
        /// </summary>
        private static void NameRows()
        {
            foreach (var v in UnityEngine.Object.FindObjectsOfType<UpgradeShopItemView>())
            {
                var p = (Scenes.Get(v, "_item") as UpgradeShopItem)?.Purchase;
                ((Button)Scenes.Get(v, "_buyButton")).name = "buy_" + p;
                ((Button)Scenes.Get(v, "_blockedButton")).name = "blocked_" + p;
                ((Button)Scenes.Get(v, "_purchasedButton")).name = "owned_" + p;
            }
            foreach (var v in UnityEngine.Object.FindObjectsOfType<PremShopItemView>())
            {
                var p = (Scenes.Get(v, "_item") as PremShopItem)?.Purchase;
                ((Button)Scenes.Get(v, "_buyButton")).name = "buy_prem_" + p;
                ((Button)Scenes.Get(v, "_purchasedButton")).name = "owned_prem_" + p;
            }
        }

        /// <summary>
        /// The newest active object of that name (a clone answers to its prefab's name).
        /// </summary>
        private static GameObject Find(string name, bool button = false)
        {
            NameRows();
            return EngineHost.SceneObjects.LastOrDefault(o => o.activeInHierarchy && Name(o) == name && (!button || o.GetComponent<Button>() != null))
                ?? throw new ArgumentException("no active " + (button ? "button" : "object") + " named " + name);
        }

        private static string Name(GameObject go)
        {
            return go.name.Replace("(Clone)", "");
        }

        private static IEnumerable<T> Handlers<T>(GameObject go)
        {
            return go.GetComponents<MonoBehaviour>().OfType<T>().ToList();
        }

        private static PointerEventData Pointer(GameObject go, Vector2 delta)
        {
            return new PointerEventData(EventSystem.current) { pointerId = 0, delta = delta, position = go.transform.position };
        }
    }
}
