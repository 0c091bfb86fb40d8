/*
 * Serializable container for in-game sync data: a force-sync flag, elapsed time, the MP state and
 * the unit info of both sides. Its properties read and write their backing fields with no checks.
 * The unit tables are Hashtables, so their contents are untyped.
 */
using System;
using System.Collections;

[Serializable]
public class GameDataDTO
    {

        private bool forceSync;

        private Hashtable playerUnitInfo;

        private Hashtable enemyUnitInfo;

        private float timePassed;

		private MPData mpData;

		public GameDataDTO()
       {
			
       }

        public bool ForceSync {
            get {
                return forceSync;
            }
            set {
                forceSync = value;
            }
        }

        public float TimePassed {
            get {
                return timePassed;
            }
            set {
                timePassed = value;
            }
        }

		public MPData MPData {
			get{
				return this.mpData;
			}
			set{
				this.mpData = value;
			}
		}

        public Hashtable EnemyUnitInfo {
            get {
                return enemyUnitInfo;
            }
            set {
                enemyUnitInfo = value;
            }
        }

        public Hashtable PlayerUnitInfo {
            get {
                return playerUnitInfo;
            }
            set {
                playerUnitInfo = value;
            }
        }
    }
