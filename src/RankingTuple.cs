using System;

namespace sample {
    struct RankingTuple : IComparable<RankingTuple> {
        public const int N_NAME = 3;

        public char[] name;
        public int level;
        public int score;

        public RankingTuple(char[] name, int level, int score) {
            // Names shorter than N_NAME pass this check but then fail on the indexed copy below.
            if (name.Length > N_NAME) { throw new Exception("Name's length is too long"); }

            this.name = new char[N_NAME];
            for (var i = 0; i < N_NAME; i++) { this.name[i] = name[i]; }
            this.level = level;
            this.score = score;
        }

        /// <summary>
        /// Ordering is by score alone. Descending order comes from the sort's flag in regist.
        /// </summary>
        int IComparable<RankingTuple>.CompareTo(RankingTuple other) {
            return this.score - other.score;
        }
    }
}
