/*
 * Holds every live game object in a fixed table of 2048 slots and steps and draws them once per
 * frame in priority order. The per-object base supplies a start delay, a one-time and a per-frame
 * action, draw callbacks, a dead event and tests against a 480 by 480 field. Constructing an
 * object registers it in the table. Tick sorts the table, runs act on each live object and swaps
 * dead ones for the shared dummy; those slots count as free only from the next Tick. Draw and
 * PostDraw then call onDraw and afterDraw in the order the last sort left.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using SdlDotNet.Core;

namespace sample {
    /// <summary>
    /// Priorities passed to GameObject; GroundFlat is the lowest, acting and drawing last.
    /// </summary>
    static class DrawLayer {
        public const int GroundFlat = 0;
    }

    /// <summary>
    /// GameObjectの基底抽象クラス
    /// </summary>
    abstract class GameObject : IComparable {
        /// <summary>
        /// Higher values act and draw earlier, because CompareTo sorts in descending priority.
        /// </summary>
        public int priority;
        public bool deadFlag;
        public bool lockable = true;        //保持対象かどうか
		/// <summary>
		/// A value above 0 is the number of frames to wait. At 0, initialAction runs on the next
		/// act. After that the value stays at -1.
		/// </summary>
		protected int delay = 0;
        protected Action action;
        protected Action initialAction;
        public Action onDraw;   //描画
        public Action afterDraw;//上記の上に描画する対象
        public float x;
        public float y;

        /// <summary>
        /// DeadEventメソッドの定義 deadFlagがtrueになったら呼ばれる
        /// </summary>
        public delegate void deadEventHandler(GameObject sender, EventArgs e);
        private deadEventHandler ed;
        /// <summary>
        /// Add and remove use a compare-exchange loop. Each reads ed, builds the combined delegate
        /// and swaps it in only if ed is unchanged, retrying otherwise, so concurrent subscriptions
        /// are not lost without a lock.
        /// </summary>
        public event deadEventHandler deadEvent {
            add {
                deadEventHandler writeLock = ed;
                deadEventHandler compareLock;
                do {
                    compareLock = writeLock;
                    deadEventHandler combinedMethod = (deadEventHandler)Delegate.Combine(compareLock, value);
                    writeLock = System.Threading.Interlocked.CompareExchange<deadEventHandler>(
                        ref ed, combinedMethod, compareLock);
                } while (writeLock != compareLock);
            }
            remove {
                deadEventHandler writeLock = ed;
                deadEventHandler compareLock;
                do {
                    compareLock = writeLock;
                    deadEventHandler combinedMethod = (deadEventHandler)Delegate.Remove(compareLock, value);
                    writeLock = System.Threading.Interlocked.CompareExchange<deadEventHandler>(
                        ref ed, combinedMethod, compareLock);
                } while (writeLock != compareLock);
            }
        }

        /// <summary>
        /// isFrameOut allows the object's center to pass an edge by half of this width or height.
        /// </summary>
        protected readonly SizeF fOutSize;
        
        private long id;//オブジェクトにユニークなIDを付与
        public long Id {
            get { return id; }
        }
		
		public GameObject(int priority, int delay, SizeF fOutSize) {
            this.priority = priority;
            this.delay = delay;
            this.fOutSize = fOutSize;
			// The dummy built in the static constructor is the first object created, so it takes
			// id 0. This test keeps it out of the table, which does not exist yet at that moment;
			// every later object has a nonzero id and is added.
			id = GetId();
			if (id != 0) AddObject(this);
		}
        public GameObject(int priority, int delay)
            : this(priority, delay, new SizeF(0, 0)) {
        }
        public GameObject(int priority)
            : this(priority, 0) {
        }
		public virtual void act() {
            if (!deadFlag) {
                // While waiting, the frame is used up and neither action runs.
                if (delay > 0) {
                    delay--;
                    return;
                } else if (delay == 0) {
                    if (initialAction != null) {
                        initialAction();
                    }
                    // Set to -1 so initialAction never runs again and the countdown stays off.
                    delay = -1;
                }
                // Runs every frame from the one on which initialAction ran, including that frame.
                action();
            }
            // Fires on each act while deadFlag is set, including the act in which the object died.
            // Tick removes dead objects right after act, so within Tick the event fires once.
            if (deadFlag && ed != null) {
                ed(this, EventArgs.Empty);
            }
		}

        /// <summary>
        /// 対象が画面の画面外に出たかどうか
        /// </summary>
        /// <returns></returns>
        public virtual bool isFrameOut() {
            // With a width of 32, the object is out when x < -16 or x > 496; the same rule applies
            // on y with the height.
            if (x < -fOutSize.Width/2) return true;
            if (x - 480 > fOutSize.Width/2) return true;
            if (y < -fOutSize.Height/2) return true;
            if (y - 480 > fOutSize.Height/2) return true;
            return false;
        }
        public bool isFrameOut(PointF p, SizeF s) {
            if (p.X < -s.Width/2) return true;
            if (p.X - 480 > s.Width / 2) return true;
            if (p.Y < -s.Height / 2) return true;
            if (p.Y - 480 > s.Height / 2) return true;
            return false;
        }
        public bool isFrameOut(float x, float y, SizeF s) {
            if (x < -s.Width / 2) return true;
            if (x - 480 > s.Width / 2) return true;
            if (y < -s.Height / 2) return true;
            if (y - 480 > s.Height / 2) return true;
            return false;
        }
        public virtual bool isFrameIn() {
            // Checks only the center point, ignoring size.
            return (x >= 0 && x < 480 && y >= 0 && y < 480);
        }

        /// <summary>
        /// ゲームオブジェクト管理処理ここから
        /// </summary>
		const int MAX_OBJECTS = 2048;
		private static GameObject[] gameObjects;
		private static DummyObject dummy;
		private static long idCount = 0;

		/// <summary>
		/// Counts dummy slots already packed to the end by the last sort. AddObject takes slots
		/// from the front of that free region.
		/// </summary>
		private static int numFree = 0;	//空きスロット(dummyを含む空きスロット)
		/// <summary>
		/// Slots turned into dummies during this frame. They are added to numFree only after the
		/// next sort.
		/// </summary>
		private static int numToBeFree;	//解放予定の数

		//実行時初期化
		static GameObject() {
			dummy = new DummyObject();
			gameObjects = new GameObject[MAX_OBJECTS];
			for (int i = 0; i < MAX_OBJECTS; i++) {
				gameObjects[i] = dummy;
			}
            numFree = MAX_OBJECTS;
			numToBeFree = 0;
		}
		public static int ObjectCount {
			// Slots freed this frame still count as occupied until the next Tick.
			get { return MAX_OBJECTS - numFree; }
		}
		//一意なIDを取得
		private static long GetId() {
			return idCount++;
		}
        /// <summary>
		/// gameObjectに新しいオブジェクトを加える
		/// </summary>
		private static void AddObject(GameObject newObj) {
			if (numFree == 0) throw new Exception("character over!");
			// Slots below MAX_OBJECTS - numFree are live or were freed this frame. With 10
			// objects, numFree is 2038 and the new object goes to index 10.
			int place = MAX_OBJECTS - numFree;
			numFree--;
			System.Diagnostics.Debug.Assert(gameObjects[place] == dummy);
			gameObjects[place] = newObj;
		}
		public static void Tick() {
			// Sorting first packs the dummy slots (DummyObject's priority -99999 is assumed to be
			// the lowest) to the end and orders live objects by priority. Slots freed last frame
			// are counted as free only after this sort, so the slot AddObject picks is really
			// empty.
			Array.Sort(gameObjects);
			// numFree now equals the number of dummy slots after the sort.
			numFree = numFree + numToBeFree;
			numToBeFree = 0;
			
			for (int i = 0; i < MAX_OBJECTS; i++) {
				if (gameObjects[i] == dummy) continue;
				// An object created during another object's act is appended past every live slot.
				// It gets a higher index, so it also acts later in this same loop.
				gameObjects[i].act();
				if (gameObjects[i].deadFlag) {
					// A dead object is removed right after its act, so Draw never calls it in this
					// frame.
					RemoveObject(i);
				}
			}
		}
		public static void Draw() {
			for (int i = 0; i < MAX_OBJECTS; i++) {
				if (gameObjects[i] == dummy) continue;
                // Draw and PostDraw use the order left by Tick's sort; objects dead since then are
                // already dummies.
                if (gameObjects[i].onDraw != null) gameObjects[i].onDraw();
			}
		}
        public static void PostDraw() {
            for (int i = 0; i < MAX_OBJECTS; i++) {
                if (gameObjects[i] == dummy) continue;
                if (gameObjects[i].afterDraw != null) gameObjects[i].afterDraw();
            }
        }
		public static void DeleteAll() {
			for (int i = 0; i < MAX_OBJECTS; i++) {
                // Die is called on every slot, dummy slots included. RemoveObject then skips the
                // dummies, and the freed slots become reusable at the next Tick.
                gameObjects[i].Die();
				RemoveObject(i);
			}
		}
        /// <summary>
        /// 敵用。死んだフラグではなく生きたフラグにして重くなるようならDieでdeadFlagを立てる
        /// </summary>
        protected abstract void Die();

        /// <summary>
        /// オブジェクトを消す
        /// </summary>
        /// <param name="index"></param>
        private static void RemoveObject(int index) {
            GameObject obj = gameObjects[index];
            if (obj == dummy) {//dummyなら空振り
                return;
            }
            // The slot is not counted as free yet. AddObject uses only the packed free region, so
            // this hole in the middle is never refilled before the next sort.
            gameObjects[index] = dummy;//ダミーに格下げ
            numToBeFree++;//解放予定者に追加
            //リストから削除
            if (obj is Enemy) ((Enemy)obj).remove();
        }
		public int CompareTo(object obj) {
			// Sorts in descending priority. If this has 300 and obj has 301, the result is 1 and
			// this sorts after obj. Ties go to the larger id first, meaning the newer object.
			int result = ((GameObject)obj).priority - this.priority;
			if (result != 0) return result;
			return (int)(((GameObject)obj).id - this.id);
		}
    }
}
