/*
 * Keeps live splinters in a fixed-size array whose free slots are tracked on a stack of indices.
 * Add takes a free slot, or silently drops the splinter when none is left. Tick moves each
 * splinter and returns its slot to the stack once its deadFlag is set.
 */
using System.Collections.Generic;

using SdlDotNet.Graphics;

namespace sample {
	static class SplinterManager {
		private const int MAX_DEFAULT = 1024;
		static Splinter[] splinters;
        private static Stack<int> freeIndices;
        private static int maxSplinters;

		static SplinterManager() {
			Setup(MAX_DEFAULT);
		}

		public static void Setup(int max) {
			maxSplinters = max;

			// Existing splinters are told to die before the array is replaced, so a resize drops
			// all of them.
			if (splinters != null) {
				foreach (var sp in splinters) {
					if (sp != null) sp.Die();
				}
			}
			splinters = new Splinter[maxSplinters];

			// 空インデックスの初期化
		    freeIndices = new Stack<int>();
		    for (int i = 0; i < maxSplinters; i++) {
                freeIndices.Push(i);
		    }
		}

		public static void RemoveAll() {
			foreach (var sp in splinters) {
				if (sp != null) sp.Die();
			}
		}

		public static void Tick() {
            for (int i = 0; i < maxSplinters; i++) {
                if (splinters[i] != null) {
                    splinters[i].Move();
                    splinters[i].UpdateGraphicPosition();

                    if (splinters[i].deadFlag) {
                        splinters[i] = null;
                        freeIndices.Push(i);
                    }
                }
            }
		}

		public static void Add(Splinter newSp) {
            if (freeIndices.Count == 0) {
                return;
            }

            var index = freeIndices.Pop();
            splinters[index] = newSp;
		}
	}
}
