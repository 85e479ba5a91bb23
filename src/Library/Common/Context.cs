/*
 * Keeps one persistent service object whose sibling components are exposed as static properties
 * for the rest of the game. The first Context to wake becomes the instance, publishes its
 * components, routes sign-in and purchase events to virtual methods for subclasses, and survives
 * scene loads. Any later Context, such as a copy placed in another scene, marks itself Redundant
 * and destroys its GameObject, which leaves the statics pointing at the first.
 */
using UnityEngine;
using Branovia.PotatoBaron.Library.L10n;
using Branovia.PotatoBaron.Library.Data;

namespace Branovia.PotatoBaron.Library.Common
{
    [RequireComponent(typeof(MusicPlayer))]
    [RequireComponent(typeof(SoundPlayer))]
    [RequireComponent(typeof(ServicesHelper))]
    [RequireComponent(typeof(SavingHelper))]
    [RequireComponent(typeof(AdsHelper))]
    [RequireComponent(typeof(PremPurchaseHelper))]
    [RequireComponent(typeof(LocaleHelper))]
    [RequireComponent(typeof(DataHelper))]
    [RequireComponent(typeof(ThreadHelper))]
    [RequireComponent(typeof(SceneData))]
    public class Context : MonoBehaviour
    {
        private static Context _instance;

        public static MusicPlayer MusicPlayer { get; private set; }
        public static SoundPlayer SoundPlayer { get; private set; }
        public static ServicesHelper ServicesHelper { get; private set; }
        public static SavingHelper SavingHelper { get; private set; }
        public static PremPurchaseHelper PremPurchaseHelper { get; private set; }
        public static AdsHelper AdsHelper { get; private set; }
        public static LocaleHelper LocaleHelper { get; private set; }
        public static DataHelper DataHelper { get; private set; }
        public static ThreadHelper ThreadHelper { get; private set; }
        public static SceneData SceneData { get; private set; }

        protected virtual void Awake()
        {
            // A second Context arriving with a newly loaded scene takes this branch.
            if (_instance != null && _instance != this)
            {
                // Set before Destroy so sibling helpers such as PremPurchaseHelper can skip their
                // setup on this copy.
                Redundant = true;
                Destroy(gameObject);
            }
            else
            {
                Redundant = false;
                _instance = this;

                MusicPlayer = GetComponent<MusicPlayer>();
                SoundPlayer = GetComponent<SoundPlayer>();
                ServicesHelper = GetComponent<ServicesHelper>();
                SavingHelper = GetComponent<SavingHelper>();
                PremPurchaseHelper = GetComponent<PremPurchaseHelper>();
                AdsHelper = GetComponent<AdsHelper>();
                LocaleHelper = GetComponent<LocaleHelper>();
                DataHelper = GetComponent<DataHelper>();
                ThreadHelper = GetComponent<ThreadHelper>();
                SceneData = GetComponent<SceneData>();

                // Subscribed only on the primary instance, so each event is handled once, by the
                // overridable methods below.
                ServicesHelper.OnSignInChanged += OnSignedChanged;
                PremPurchaseHelper.OnApplyPurchase += OnApplyPurchase;

                Debug.Log("[Context] Awake : initialized");

                DontDestroyOnLoad(gameObject);
            }
            Debug.Log("[StaticContainer] Awake: ");
        }

        /// <summary>
        /// True on a duplicate that is about to be destroyed.
        /// </summary>
        public bool Redundant { get; set; }

        protected virtual void Start()
        {
        }

        /// <summary>
        /// Purchase controller call this function on purchase.
        /// </summary>
        protected virtual void OnApplyPurchase(string sku)
        {
        }

        /// <summary>
        /// Called when signed state changed.
        /// </summary>
        protected virtual void OnSignedChanged(bool signed)
        {
        }
    }
}
