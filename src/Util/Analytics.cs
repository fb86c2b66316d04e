using System;
using System.Linq;
using System.Reflection;

namespace Oxford.Util {
    public abstract class Analytics {
        public enum BubbleAction { SHOWN, CLICKED }

        public abstract void LevelComplete(int prestige, int level, int level_time);
        public abstract void PlayerPrestige(int new_prestige, int prestige_level);
        
        public abstract void BossFailed(int prestige, int level);
        public abstract void BossQuit(int prestige, int level);
        
        public abstract void RecordAbilityLevel(string ability_name, int prestige, int max_level);
        public abstract void RecordHeroLevel(string hero_name, int prestige, int max_level);
        
        public abstract void UnlockHero(string hero_name, int prestige, int level, int player_level);
        public abstract void UnlockAbility(String ability_name, int prestige, int level, int player_level);

        public abstract void DungeonStart(int prestige, int dungeon_level);
        public abstract void DungeonQuit(int prestige, int dungeon_level, int stage_quit);
        public abstract void DungeonFailed(int prestige, int dungeon_level, int stage_failed);
        public abstract void DungeonComplete(int prestige, int dungeon_level);

        public abstract void IAPSpendPremium(string item_id, string item_type, int cost);

        public abstract void QuestAccepted(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void QuestCompleted(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void QuestFailed(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void QuestCanceled(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void QuestDiscarded(string group_id, string trigger_type, int prestige, int max_level);
        public abstract void QuestRemoved(string group_id, string trigger_type, int prestige, int max_level);

        public abstract void BubbleEvent(string bubble_name, BubbleAction action);

        /// <summary>
        /// Only one provider per process; a second registration throws InvalidOperationException. T
        /// needs a public parameterless constructor.
        /// </summary>
        public static void RegisterAnalyticsProvider<T>() where T : Analytics, new() {
            Console.WriteLine("(OX) === Registering Analytics Provider ===");
            if (m_instance != null) {
                throw new InvalidOperationException("AnalyticsProvider already registered.");
            }
            Instance = new T();
            Console.WriteLine("(OX) === {0} Registered ===", typeof(T).Name);
        }

        /// <summary>
        /// Falls back to the first concrete subclass found across loaded assemblies; assembly and
        /// type order decide which wins when there are several.
        /// </summary>
        public static Analytics Instance {
            get {
                if (m_instance != null) { return m_instance; }

                Console.WriteLine("||||||||||||| No Analytics found. Searching With Reflection. |||||||||||||");
                Type provider = null;
                foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies()) {
                    // GetTypes throws ReflectionTypeLoadException if an assembly has types that
                    // can't load.
                    provider = assembly.GetTypes().FirstOrDefault(type => type.IsClass && !type.IsAbstract && type.IsSubclassOf(typeof(Analytics)));
                    if (provider != null) { break; }
                }

                // Goes through reflection because the type is known only at runtime. If no
                // subclass was found, provider is null and MakeGenericMethod throws
                // ArgumentNullException.
                var method = typeof(Analytics).GetMethod("RegisterAnalyticsProvider").MakeGenericMethod(provider);
                method.Invoke(null, null);

                return m_instance;
            }
            private set {
                m_instance = value;
            }
        }
        private static Analytics m_instance;

        /// <summary>
        /// Protected so instances come only from subclasses.
        /// </summary>
        protected Analytics() { }
    }
}
