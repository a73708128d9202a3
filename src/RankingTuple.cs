/*
 * Holds one ranking record: a three-character name, a level and a score, compared through
 * IComparable by score difference.
 */
using System;

namespace sample {
    struct RankingTuple : IComparable<RankingTuple> {
        public const int N_NAME = 3;

        public char[] name;
        public int level;
        public int score;

        public RankingTuple(char[] name, int level, int score) {
            // Names shorter than N_NAME pass this check; their unused slots stay '\0'.
            if (name.Length > N_NAME) { throw new Exception("Name's length is too long"); }

            // The name is copied into a fresh N_NAME array, so the record does not share the
            // caller's array.
            this.name = new char[N_NAME];
            for (var i = 0; i < name.Length; i++) { this.name[i] = name[i]; }
            this.level = level;
            this.score = score;
        }

        int IComparable<RankingTuple>.CompareTo(RankingTuple other) {
            return this.score - other.score;
        }
    }
}
