/*
 * Saves progress by turning each type's objects into JSON under that type's full name, adding a
 * UTC tick save time, and writing the whole string under one cloud key before synchronising.
 * Loading synchronises, reads that key back, finds each type by name across the loaded assemblies
 * and hands the result to Context.DataHelper. Both paths first make sure the player is signed in
 * and cloud services are initialised; when sign-in is needed they return and run again from the
 * sign-in callback. One operation runs at a time, guarded by a shared busy flag and one pending
 * completion handler. SceneData passes strings and objects to the next scene through a bundle that
 * becomes readable once that scene loads.
 */
using System;
using System.Collections.Generic;
using Branovia.PotatoBaron.Library.Common;
using Newtonsoft.Json;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace Branovia.PotatoBaron.Library.Common
{
    public class SavingHelper : MonoBehaviour
    {
        /// <summary>
        /// The single cloud key that holds the entire serialized save.
        /// </summary>
        private const string DataKey = "data";
        /// <summary>
        /// A reserved entry in the saved dictionary, stored next to the type-name keys, that holds
        /// the save time as UTC ticks.
        /// </summary>
        private const string SavingDataTimeKey = "SavingHelper_save_time";
        private OperationCompletedHandler _operationCompletedHandler;
        private OperationCompletedHandler _completeHandler;
        /// <summary>
        /// Read when the component is enabled; while false, every public call reports failure at
        /// once.
        /// </summary>
        private bool _available;
        /// <summary>
        /// Set once after sign-in and never reset, so later calls skip authentication.
        /// </summary>
        private bool _initialized;
        /// <summary>
        /// True from the start of a save or load until its synchronise event arrives; a request
        /// made during that time is not started and is reported as failed.
        /// </summary>
        private bool _inAction;
        /// <summary>
        /// Holds the serialized save across the sign-in round trip, so the callback can upload it
        /// without rebuilding it; cleared when the save completes.
        /// </summary>
        private string _savingData;

        protected bool Available => _available;

        protected bool Initialized => _initialized;

        protected bool InAction => _inAction;

        private void OnEnable()
        {
            _available = NPBinding.GameServices.IsAvailable();
        }

        private void OnDisable()
        {
            // Unhooking both handlers stops a disabled component from reacting to a synchronise
            // event that is still in flight; that operation is reported as failed.
            CloudServices.KeyValueStoreDidSynchroniseEvent -= OnGameSaved;
            CloudServices.KeyValueStoreDidSynchroniseEvent -= OnGameLoaded;
            if (_inAction)
            {
                _inAction = false;
                if (_completeHandler != null)
                {
                    _completeHandler(false);
                    _completeHandler = null;
                }
            }
        }

        public void SaveGame(OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler(false);
                return;
            }
            var data = Context.DataHelper.GetData();
            // The data is serialized before the sign-in check so a deferred save still uploads the
            // state as it was at the time of the call.
            _savingData = SerializeSavingData(data);
            // False means sign-in is under way; its callback either calls SaveGame again or
            // reports failure, so nothing more happens here.
            if (!(InitializeServicesIfNeeded(Intent.Save, completedHandler)))
                return;
            CompleteSaveGame(completedHandler);
        }

        public void SaveGame(string data, OperationCompletedHandler completedHandler)
        {
            if (!_available)
            {
                completedHandler(false);
                return;
            }
            // The string is stored unchanged; the sign-in callback also comes back through this
            // overload with the string it kept.
            _savingData = data;
            if (!(InitializeServicesIfNeeded(Intent.Save, completedHandler)))
                return;
            CompleteSaveGame(completedHandler);
        }

        private void CompleteSaveGame(OperationCompletedHandler completedHandler)
        {
            if (!_inAction)
            {
                _inAction = true;
                _completeHandler = completedHandler;

                BeforeGameSaved(_savingData);
                
                _completeHandler = completedHandler;
                // The handler is subscribed before Synchronise so it is in place before the store
                // can report back.
                CloudServices.KeyValueStoreDidSynchroniseEvent += OnGameSaved;
                NPBinding.CloudServices.SetString(DataKey, _savingData);
                NPBinding.CloudServices.Synchronise();
            }
            else
            {
                completedHandler(false);
            }
        }

        /// <summary>
        /// Values are encoded twice: each object array becomes its own JSON string, and the outer
        /// string-to-string map is encoded again, e.g. {"Some.Namespace.Foo": "[{...},{...}]",
        /// "SavingHelper_save_time": "&lt;ticks&gt;"}.
        /// </summary>
        public string SerializeSavingData(Dictionary<Type, object[]> data)
        {
            var resultData = new Dictionary<string, string>();
            
            foreach (var pair in data)
                resultData[pair.Key.FullName] = JsonConvert.SerializeObject(pair.Value);
            resultData[SavingDataTimeKey] = DateTime.UtcNow.Ticks.ToString();
            return JsonConvert.SerializeObject(resultData);
        }

        protected virtual void BeforeGameSaved(string savingData){}

        private void OnGameSaved(bool success)
        {
            // It unhooks itself first so the next save subscribes only once.
            CloudServices.KeyValueStoreDidSynchroniseEvent -= OnGameSaved;
            _savingData = null;
            Debug.Log("[SavingHelper] OnGameSaved: " + success);
            if (_completeHandler != null)
            {
                _completeHandler(success);
                _completeHandler = null;
            }
            _inAction = false;
        }
        
        public void LoadGame(OperationCompletedHandler completedHandler)
        {
            Debug.Log("[SavingHelper] LoadGame: ");
            if (!_available)
            {
                completedHandler(false);
                return;
            }
            // False means sign-in is pending and the callback will call LoadGame again.
            if (!(InitializeServicesIfNeeded(Intent.Load, completedHandler)))
                return;
            if (!_inAction)
            {
                _inAction = true;
                _completeHandler = completedHandler;
                CloudServices.KeyValueStoreDidSynchroniseEvent += OnGameLoaded;
                NPBinding.CloudServices.Synchronise();
            }
            else
            {
                completedHandler(false);
            }
        }

        /// <summary>
        /// Returns true when cloud services are ready now. If the user is not signed in, it starts
        /// authentication and returns false; on success the callback initialises the services and
        /// calls the original operation again, which then passes this check, and on failure it
        /// reports false to the handler.
        /// </summary>
        private bool InitializeServicesIfNeeded(Intent intent, OperationCompletedHandler completedHandler)
        {
            if (_initialized)
                return true;
            
            if (!NPBinding.GameServices.LocalUser.IsAuthenticated)
            {
                NPBinding.GameServices.LocalUser.Authenticate(
                    (_success, _error) =>
                    {
                        if (_success)
                        {
                            NPBinding.CloudServices.Initialise();
                            _initialized = true;
                            switch (intent)
                            {
                                case Intent.Save:
                                    // This reuses the string already built, not fresh data from
                                    // the DataHelper.
                                    SaveGame(_savingData, completedHandler);
                                    break;
                                case Intent.Load:
                                    LoadGame(completedHandler);
                                    break;
                            }
                        }
                        else
                        {
                            completedHandler(false);
                        }
                    }
                );
                return false;
            }
            else
            {
                NPBinding.CloudServices.Initialise();
                _initialized = true;
                return true;
            }
        }
        
        private void OnGameLoaded(bool success)
        {
            Debug.Log("[SavingHelper] OnGameLoaded: " + success);
            CloudServices.KeyValueStoreDidSynchroniseEvent -= OnGameLoaded;
            // A missing or empty save counts as failure even when the sync succeeded, so a player
            // with no cloud save leaves the current data untouched.
            success = success && !string.IsNullOrEmpty(NPBinding.CloudServices.GetString(DataKey));
            if (success)
            {
                var data = NPBinding.CloudServices.GetString(DataKey);
                DeserializeData(data, out var readData, out var saveTime);
                Context.DataHelper.ApplyData(readData);
                AfterGameLoaded(saveTime, readData);
            }
            if (_completeHandler != null)
            {
                _completeHandler(success);
                _completeHandler = null;
            }
            _inAction = false;
        }

        /// <summary>
        /// Each key is resolved by trying every loaded assembly, ignoring case and without
        /// throwing. Entries whose name matches no type, including the save-time key, are skipped.
        /// Each value is read back as an array of the matched type.
        /// </summary>
        private void DeserializeData(string data, out Dictionary<Type, object[]> readData, out long saveTime)
        {
            var savingData =
                JsonConvert.DeserializeObject<Dictionary<string, string>>(NPBinding.CloudServices.GetString(DataKey));
            readData = new Dictionary<Type, object[]>();
            foreach (var pair in savingData)
            {
                Type type = null;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
                {
                    type = assembly.GetType(pair.Key, false, true);
                    if (type != null) break;
                }
                if (type != null)
                {
                    readData[type] = (object[])JsonConvert.DeserializeObject(pair.Value, type.MakeArrayType());
                }
            }
            // The save time is 0 when the entry is absent.
            saveTime = savingData.ContainsKey(SavingDataTimeKey) ? long.Parse(savingData[SavingDataTimeKey]) : 0;
        }

        protected virtual void AfterGameLoaded(long saveTime, Dictionary<Type, object[]> readData){}
        
        private enum Intent
        {
            Save,
            Load
        }

        public delegate void OperationCompletedHandler(bool success);
    }
    /// <summary>
    /// Example: in scene A, AddString("level", "3") still leaves GetString("level") empty in A;
    /// after scene B loads it returns "3", and after scene C loads it is empty again.
    /// </summary>
    public class SceneData : MonoBehaviour
    {
        private Bundle _activeBundle;
        private Bundle _nextBundle;
        
        public class Bundle
        {
            private readonly Dictionary<string, string> _stringData = new Dictionary<string, string>();
            private readonly Dictionary<string, object> _arbitraryData = new Dictionary<string, object>();

            public string GetString(string key)
            {
                // A missing key gives an empty string, while GetObject gives null.
                return _stringData.ContainsKey(key) ? _stringData[key] : string.Empty;
            }
            
            public void AddString(string key, string value)
            {
                _stringData[key] = value;
            }
            
            public object GetObject(string key)
            {
                return _arbitraryData.ContainsKey(key) ? _arbitraryData[key] : null;
            }
            
            public void AddObject(string key, object value)
            {
                _arbitraryData[key] = value;
            }
        }


        private void OnEnable()
        {
            // Both bundles are recreated on enable, so anything queued before a disable is
            // dropped.
            _activeBundle = new Bundle();
            _nextBundle = new Bundle();
            UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnLevelFinishedLoading;
        }

        private void OnDisable()
        {
            UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnLevelFinishedLoading;
        }
        
        /// <summary>
        /// Bundles rotate on every sceneLoaded, additive loads included, because the mode is not
        /// checked.
        /// </summary>
        private void OnLevelFinishedLoading(UnityEngine.SceneManagement.Scene scene, UnityEngine.SceneManagement.LoadSceneMode mode)
        {
            _activeBundle = _nextBundle;
            _nextBundle = new Bundle();
        }

        public string GetString(string key)
        {
            return _activeBundle.GetString(key);
        }
        
        public void AddString(string key, string value)
        {
            _nextBundle.AddString(key, value);
        }
        
        public object GetObject(string key)
        {
            return _activeBundle.GetObject(key);
        }
        
        public void AddObject(string key, object value)
        {
            _nextBundle.AddObject(key, value);
        }
    }
}
