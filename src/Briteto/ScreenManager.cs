/*
 * Keeps track of which UI screens and popups are open by storing one bit per screen in a single
 * integer. Each frame, Update drains this instance's queued screen events from EventManager, keyed
 * by GetInstanceID, and turns each Opened action into a set bit and any other action into a
 * cleared bit. Awake publishes the static Instance and Start caches the event manager, so events
 * can only be read once Start has run. BlockInput separately shows or hides an inspector-assigned
 * blocker object.
 */
using UnityEngine;

namespace Briteto {
    public class ScreenManager : MonoBehaviour {
        /// <summary>
        /// Assigned in Awake, so when more than one ScreenManager exists, the last one to wake is
        /// the one referenced.
        /// </summary>
        public static ScreenManager Instance = null;
        /// <summary>
        /// Each mask is a distinct single bit, from 1 up to 128 for OPTIONS. The shift order
        /// differs from the declaration order, but no two masks overlap, so each screen's state is
        /// independent.
        /// </summary>
        private const int BATTLE_INSPECT = 1 << 0;
        private const int REVIVE_HERO = 1 <<1;
        private const int UNIT_LOADOUT_SELECT = 1 << 2;
        private const int SHOP = 1 << 5;
        private const int SPELL_EQUIP_MENU = 1 << 4;
        private const int FRAGMENT_EQUIP_MENU = 1 << 3;
        private const int IMPULSE_AD = 1 << 6;
        private const int OPTIONS = 1 << 7;

        /// <summary>
        /// Bit field combining the masks above. For example, 129 means Options (128) and Battle
        /// Inspect (1) are both open.
        /// </summary>
        private int m_activeScreenFlags = 0;
        private EventManager m_eventManager;
        /// <summary>
        /// Object toggled by BlockInput; it has to be assigned in the inspector before BlockInput
        /// is called.
        /// </summary>
        [SerializeField]   GameObject inputBlocker;


        public bool BattleInspectActive {
            get { return (m_activeScreenFlags & BATTLE_INSPECT) != 0; }

            set {
                if (value) {
                    m_activeScreenFlags |= BATTLE_INSPECT;
                } else {
                    // XOR flips the bit rather than clearing it, so it only runs when the bit is
                    // already set. Clearing an already-closed screen therefore leaves the flags
                    // unchanged, for example 129 ^ 1 = 128. All the other screen properties below
                    // follow this same pattern.
                    if (BattleInspectActive) {
                        m_activeScreenFlags ^= BATTLE_INSPECT;
                    }
                }
            }
        }

        public bool ReviveHeroActive {
            get { return (m_activeScreenFlags & REVIVE_HERO) != 0; }

            set {
                if (value) {
                    m_activeScreenFlags |= REVIVE_HERO;
                } else {
                    if (ReviveHeroActive) {
                        m_activeScreenFlags ^= REVIVE_HERO;
                    }
                }
            }
        }

        public bool UnitLoadoutSelectActive {
            get { return (m_activeScreenFlags & UNIT_LOADOUT_SELECT) != 0; }

            set {
                if (value) {
                    m_activeScreenFlags |= UNIT_LOADOUT_SELECT;
                } else {
                    if (UnitLoadoutSelectActive) {
                        m_activeScreenFlags ^= UNIT_LOADOUT_SELECT;
                    }
                }
            }
        }

        public bool ShopActive {
            get { return (m_activeScreenFlags & SHOP) != 0; }

            set {
                if (value) {
                    m_activeScreenFlags |= SHOP;
                } else {
                    if (ShopActive) {
                        m_activeScreenFlags ^= SHOP;
                    }
                }
            }
        }

        public bool SpellEquipMenuActive {
            get { return (m_activeScreenFlags & SPELL_EQUIP_MENU) != 0; }

            set {
                if (value) {
                    m_activeScreenFlags |= SPELL_EQUIP_MENU;
                } else {
                    if( SpellEquipMenuActive ) {
                        m_activeScreenFlags ^= SPELL_EQUIP_MENU;
                    }
                }
            }
        }

        public bool FragmentEquipMenuActive {
            get { return (m_activeScreenFlags & FRAGMENT_EQUIP_MENU) != 0; }

            set {
                if (value) {
                    m_activeScreenFlags |= FRAGMENT_EQUIP_MENU;
                } else {
                    if( FragmentEquipMenuActive ) {
                        m_activeScreenFlags ^= FRAGMENT_EQUIP_MENU;
                    }
                }
            }
        }

        public bool ImpulseAdActive {
            get { return (m_activeScreenFlags & IMPULSE_AD) != 0; }

            set {
                if (value) {
                    m_activeScreenFlags |= IMPULSE_AD;
                } else {
                    if (ImpulseAdActive) {
                        m_activeScreenFlags ^= IMPULSE_AD;
                    }
                }
            }
        }

        public bool OptionsActive {
            get { return (m_activeScreenFlags & OPTIONS) != 0; }

            set {
                if (value) {
                    m_activeScreenFlags |= OPTIONS;
                } else {
                    if (OptionsActive) {
                        m_activeScreenFlags ^= OPTIONS;
                    }
                }
            }
        }

		/// <summary>
		/// Runs before Start, so other objects can read Instance from their own Start.
		/// </summary>
		void Awake() {
			Instance = this;
		}

        /// <summary>
        /// m_eventManager stays null until this runs, and UpdateEvents would fail on it if called
        /// earlier.
        /// </summary>
        void Start() {
            m_eventManager = EventManager.Instance;
        }

		void Update () {
			UpdateEvents ();
		}

        /// <summary>
        /// Only toggles the blocker object and does not touch any screen flags.
        /// </summary>
        public void BlockInput(bool active)
        {
            inputBlocker.SetActive(active);
        }

        /// <summary>
        /// Each loop keeps calling NextEvent while HasEvent reports a pending event of that type
        /// for this instance, so several queued open and close events for one screen all apply
        /// within one frame. The last one processed decides the final state.
        /// </summary>
        private void UpdateEvents() {
            while (m_eventManager.HasEvent(eEvent.OptionsScreen, GetInstanceID())) {
                var eOptions = (EventOptionsAction)m_eventManager.NextEvent(eEvent.OptionsScreen, GetInstanceID());
                // Any action other than Opened counts as closed.
                if (eOptions.m_action == uiEventAction.Opened) {
                    OptionsActive = true;                  
                } else {
                    OptionsActive = false; 
                }
            }

            // Popup open and close arrive as two separate event types rather than one event
            // carrying an action. Opens are drained first, so if both arrive in the same frame,
            // the closed loop below runs after and the flag ends up false.
            while (m_eventManager.HasEvent(eEvent.ImpulseAdPopup, GetInstanceID())) {
                m_eventManager.NextEvent(eEvent.ImpulseAdPopup, GetInstanceID());
                ImpulseAdActive = true;
            }

            while (m_eventManager.HasEvent(eEvent.ImpulseAdPopupClosed, GetInstanceID())) {
                m_eventManager.NextEvent(eEvent.ImpulseAdPopupClosed, GetInstanceID());
                ImpulseAdActive = false;
            }

            while (m_eventManager.HasEvent(eEvent.InspectBattle, GetInstanceID())) {
                var battle = (EventInspectBattle)m_eventManager.NextEvent(eEvent.InspectBattle, GetInstanceID());
                // Same rule as Options: Opened sets the bit and every other action value clears
                // it.
                switch (battle.m_action) {
                case uiEventAction.Opened:
                    BattleInspectActive = true;
                    break;
                default:
                    BattleInspectActive = false;
                    break;
                }
            }

            while (m_eventManager.HasEvent(eEvent.ReviveHero, GetInstanceID())) {
                var hero = (EventReviveHero)m_eventManager.NextEvent(eEvent.ReviveHero, GetInstanceID());
                switch (hero.m_action) {
                case uiEventAction.Opened:
                    ReviveHeroActive = true;
                    break;
                default:
                    ReviveHeroActive = false;
                    break;
                }
            }

            // The fragment bit is 8 and the spell bit below is 16. They are handled the same way
            // but stored in different bits.
            while (m_eventManager.HasEvent(eEvent.FragmentPopUpMenu, GetInstanceID())) {
                var fragment = (EventFragmentEquipPopup)m_eventManager.NextEvent(eEvent.FragmentPopUpMenu, GetInstanceID());
                switch (fragment.m_action) {
                case uiEventAction.Opened:
                    FragmentEquipMenuActive = true; 
                    break;
                default:
                    FragmentEquipMenuActive = false; 
                    break;
                }
            }

            while (m_eventManager.HasEvent(eEvent.SpellPopupMenu, GetInstanceID())) {
                var spell = (EventSpellEquipPopup)m_eventManager.NextEvent(eEvent.SpellPopupMenu, GetInstanceID());
                switch (spell.m_action) {
                case uiEventAction.Opened:
                    SpellEquipMenuActive = true;
                    break;
                default:
                    SpellEquipMenuActive = false; 
                    break;
                }
            }

            // Ends the frame's processing; the shop bit is 32. Queued events are only read here,
            // once per frame from Update.
            while (m_eventManager.HasEvent(eEvent.CashShop, GetInstanceID())) {
                var shop = (EventCashShop)m_eventManager.NextEvent(eEvent.CashShop, GetInstanceID());
                switch (shop.m_action) {
                case uiEventAction.Opened:
                    ShopActive = true;
                    break;
                default:
                    ShopActive = false; 
                    break;
                }
            }
        }
	}
}
