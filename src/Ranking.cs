/*
 * Keeps a static high-score list for each game level, stores each list in its own binary file, and
 * shows one level's table as an animated scene object. Switching level fades the old lines out,
 * last row first, then refills the rows with tied-rank labels and slides them in from the right;
 * difficulty only takes the value of next once the fade finishes. The scene leaves for the title
 * screen through a black fade, either on a button press or after a 300-frame countdown when
 * autoTransition is set.
 */
using System;
using System.Collections.Generic;
using System.IO;
using static sample.sample;

namespace sample {
    class Ranking : GameObject {
        public const int MAX = 10;

        private const int ARROWPADDING = 60;
        private const int ARROW_ANIM_INTERVAL = 10;
        private const int TRANSITION_TIME = 300;

        /// <summary>
        /// Indexed by the GameLevel value; the save and load loops cast the index back to GameLevel
        /// to look up the file name.
        /// </summary>
        private static List<RankingTuple>[] ranking;
        private static string directoryPath;
        private static Dictionary<GameLevel, string> gLevelToFileNameTable;

        private float Z = 190;

        private float vFactor = 0.4f;
        private float alphaFactor = 1.0f / 30;


        private FloatingText textHallOfAces;

        private FloatingText difficultyIndicator;
        private string[] difficultyAsString = { "[Easy]", "[Normal]", "[Hard]" };
        private Sprite[] arrowIndicator;
        private int arrowAnimCounter;

        private FloatingText tableHead;
        private FloatingText[]entries;
        /// <summary>
        /// Per-row countdowns: alpha timers during Fadeout and slide offsets during Scrollin.
        /// </summary>
        private int[] animCounter;
        private AnimationMode animMode = AnimationMode.None;

        private int difficulty = 1;
        private int next;

        private int transitionTimer = -1;
        private Sprite fadeBlack;

        protected enum AnimationMode {
            Fadeout,
            Scrollin,
            None
        }

        static Ranking() {
            ranking = new List<RankingTuple>[Enum.GetValues(typeof(GameLevel)).Length];
            for (int i = 0; i < ranking.Length; i++) { ranking[i] = new List<RankingTuple>(); }

            directoryPath = sample.RankingDirPath;

            gLevelToFileNameTable = new Dictionary<GameLevel, string>();
            gLevelToFileNameTable.Add(GameLevel.Easy, "easy.ranking");
            gLevelToFileNameTable.Add(GameLevel.Normal, "normal.ranking");
            gLevelToFileNameTable.Add(GameLevel.Hard, "hard.ranking");
        }

        /// <summary>
        /// Returns one plus the index of the first entry whose score is at or below score: for 500,
        /// 300, 100 and a score of 300 that is 2, and past the end it is Count + 1.
        /// </summary>
        public static int getRank(int score, GameLevel level) {
            int rank;

            for (rank = 0; rank < ranking[(int)level].Count; rank++) {
                if (ranking[(int)level][rank].score <= score) {
                    break;
                }
            }

            return rank + 1;
        }

        public static int getTopScore(GameLevel level) {
            if (ranking[(int)level].Count > 0) {
                return ranking[(int)level][0].score;
            } else {
                return 0;
            }
        }

        public static void regist(RankingTuple t, GameLevel level) {
            // regist keeps every entry; saving writes at most MAX of them and the table shows at
            // most MAX rows.
            ranking[(int)level].Add(t);
            ListFunc.bubbleSort<RankingTuple>(ranking[(int)level], true);
        }

        public static void saveRanking() {
            if (!Directory.Exists(directoryPath)) {
                Directory.CreateDirectory(directoryPath);
            }

            for (int j = 0; j < ranking.Length; j++) {
                // FileMode.Create overwrites the file, so each save replaces the level's whole
                // table.
                using (FileStream fs = new FileStream(Path.Combine(directoryPath, gLevelToFileNameTable[(GameLevel)j]), FileMode.Create))
                using (BinaryWriter bw = new BinaryWriter(fs)) {
                    for (int i = 0; i < MAX && i < ranking[j].Count; i++) {
                        // Record layout is N_NAME chars, then level and score as Int32.
                        // loadRanking reads the fields in this exact order, so the two methods
                        // must change together.
                        for (var k = 0; k < RankingTuple.N_NAME; k++) { bw.Write(ranking[j][i].name[k]); }
                        bw.Write(ranking[j][i].level);
                        bw.Write(ranking[j][i].score);
                    }
                }
            }
        }

        public static void loadRanking() {
            if (!Directory.Exists(directoryPath)) {
                return;
            }

            // Entries are appended through regist to whatever the lists already hold; nothing is
            // cleared first.
            for (int j = 0; j < ranking.Length; j++) {
                if (File.Exists(Path.Combine(directoryPath, gLevelToFileNameTable[(GameLevel)j]))) {
                    using (FileStream fs = new FileStream(Path.Combine(directoryPath, gLevelToFileNameTable[(GameLevel)j]), FileMode.Open))
                    using (BinaryReader br = new BinaryReader(fs)) {
                        try {
                            // At most MAX records are read; a shorter file ends in
                            // EndOfStreamException, which is caught and simply stops reading that
                            // level.
                            for (int i = 0; i < MAX; i++) {
                                char[] name = new char[RankingTuple.N_NAME];
                                for (var k = 0; k < RankingTuple.N_NAME; k++) { name[k] = br.ReadChar(); }
                                int level = br.ReadInt32();
                                int score = br.ReadInt32();
                                regist(new RankingTuple(name, level, score), (GameLevel)j);
                            }
                        } catch (EndOfStreamException) { }
                    }
                }
            }
        }

        public Ranking(GameLevel gameLevel, bool autoTransition) : base(0, 0) {
            difficulty = (int)gameLevel;

            // Title
            textHallOfAces = new FloatingText(240, sample.clipped.Bottom - 10, "Hall of Aces", Align.center);
            textHallOfAces.Z = Z;

            // On which difficulty render ranking
            difficultyIndicator = new FloatingText(240, textHallOfAces.Y - 40, difficultyAsString[difficulty], Align.center);
            difficultyIndicator.Z = Z;
            arrowIndicator = new Sprite[2];
            arrowIndicator[0] = new Sprite(sample.clipped.Left + ARROWPADDING, difficultyIndicator.CenterY, Z, Sprite.Font01Gray, 28);
            arrowIndicator[1] = new Sprite(sample.clipped.Right - ARROWPADDING, difficultyIndicator.CenterY, Z, Sprite.Font01Gray, 30);

            //Ranking list
            tableHead = new FloatingText(240, difficultyIndicator.Y - 60, "Rank Name Level Score   ", Align.center);
            tableHead.Z = Z;

            entries = new FloatingText[MAX];
            for (int i = 0; i < entries.Length; i++) {
                // Rows hang below the table head, 35 units under it and then 30 more per row; each
                // element's Y derives from the one above, back to clipped.Bottom.
                entries[i] = new FloatingText(240, tableHead.Y - 35 - (i * 30), "", Align.center);
                entries[i].Z = Z;
            }
            animCounter = new int[MAX];

            // A black sheet one Z step above the texts, used only by fadeOut.
            fadeBlack = new Sprite(240, 240, Z + 1, Sprite.WhitePlain, 0, 0, 0, AlphaOptions.normal, 480, 480, false);
            fadeBlack.Red = fadeBlack.Green = fadeBlack.Blue = 0;

            // The entries are still blank, so this first fade has nothing to hide and only waits
            // 30 frames on row 4 before the first fill.
            changeRanking((GameLevel)difficulty);

            // If this ranking scene is called via title scene, transition to next scene automatically
            if (autoTransition) {
                // The countdown runs in move; the arrows are hidden because Left and Right are
                // ignored while it runs.
                transitionTimer = TRANSITION_TIME;
                arrowIndicator[0].Visible = arrowIndicator[1].Visible = false;
            }

            action = new Action(move);
            onDraw = new Action(updateSprite);
        }

        protected void move() {
            // control (if we are not in transition timer)
            if (transitionTimer < 0) {
                if (Input.inputState.Left == 1) {
                    // difficulty - 1 can be -1 and difficulty + 1 can pass the last level;
                    // changeRanking wraps both.
                    changeRanking((GameLevel)(difficulty - 1));
                } else if (Input.inputState.Right == 1) {
                    changeRanking((GameLevel)(difficulty + 1));
                }
            } else {
                // transition timer
                transitionTimer--;
                if (transitionTimer == 0) {
                    action = new Action(fadeOut);
                }
            }

            // transition to title
            if (Input.inputState.Button[Button.OK] == 1 || Input.inputState.Button[Button.Cancel] == 1 ||
                    Input.inputState.Button[Button.Pause] == 1) {
                // OK, Cancel and Pause exit at any time, including during the auto-transition
                // countdown.
                action = new Action(fadeOut);
            }

            changeProcess();

            arrowAnimCounter++;
        }

        protected void fadeOut() {
            // Alpha grows by 1/60 per frame, so from 0 the screen is black after about 60 frames;
            // only then is the object destroyed and the title scene entered.
            if (fadeBlack.Alpha < 1) {
                fadeBlack.Alpha += 1.0f / 60;
            } else {
                Die();

                MainObject.sceneManager.MoveTo(new Scenes.TitleScene());
            }
        }

        protected void changeProcess() {
            int counter = 0;
            switch (animMode) {
                case AnimationMode.Fadeout:
                    for (int i = 0; i < entries.Length; i++) {
                        // Alpha is counter / 30, so a line only starts to fade once its counter
                        // drops below 30.
                        entries[i].Alpha = animCounter[i] * alphaFactor;
                        if (animCounter[i] > 0) {
                            // Adds each value before decrementing it, so counter is 0 only on the
                            // frame after every line has reached 0.
                            counter += animCounter[i]--;
                        }
                    }

                    if (counter == 0) {
                        difficulty = next;
                        // Ranks follow competition ranking: equal scores share a rank, and the
                        // next lower score skips ahead by the tie count. For 900, 700, 700, 500
                        // the rows read 1st, 2nd, 2nd, 4th.
                        for (int i = 0, rank = 0, tieCount = 1, prev = int.MaxValue; i < entries.Length; i++) {
                            if (i < ranking[difficulty].Count) {
                                RankingTuple rt = ranking[difficulty][i];
                                if (rt.score < prev) {
                                    rank += tieCount;
                                    tieCount = 1;
                                } else if (rt.score == prev) {
                                    tieCount++;
                                }

                                prev = rt.score;
                                // The expression starts with a string, so each name char is
                                // appended as text rather than added as a number; levels above 5
                                // show as ALL.
                                entries[i].Text =
                                    string.Format("{0,2}", rank) +
                                    rankSuffix(rank) + "  " +
                                    rt.name[0] + rt.name[1] + rt.name[2] + "  " +
                                    (rt.level <= 5 ? " " + rt.level + " " : "ALL") + "  " +
                                    string.Format("{0,8}", rt.score);
                            } else {
                                entries[i].Text = "";
                            }
                        }

                        // Scrollin is set here, and its block below runs in this same frame.
                        setAnimMode(AnimationMode.Scrollin);
                    }
                    break;

                default: // NOP
                    break;
            }

            if (animMode == AnimationMode.Scrollin) {
                counter = 0;
                for (int i = 0; i < entries.Length; i++) {
                    // X is c * c * 0.4 + 240: a line starting at 30 begins at 600 and eases into
                    // 240 as its counter falls.
                    entries[i].X = animCounter[i] * animCounter[i] * vFactor + 240;
                    if (animCounter[i] > 0) { animCounter[i]--; }

                    counter += animCounter[i];
                }

                if (counter == 0) {
                    setAnimMode(AnimationMode.None);
                }
            }
        }

        protected void updateSprite() {
            // drawing text Difficulty
            difficultyIndicator.Text = difficultyAsString[difficulty];
            // Evaluates as (0.5 * counter) % 10, so each arrow drifts outward by up to 9.5 and
            // snaps back every 20 frames.
            arrowIndicator[0].X = sample.clipped.Left + ARROWPADDING - 0.5f * arrowAnimCounter % ARROW_ANIM_INTERVAL;
            arrowIndicator[1].X = sample.clipped.Right - ARROWPADDING + 0.5f * arrowAnimCounter % ARROW_ANIM_INTERVAL;
        }

        protected void setAnimMode(AnimationMode mode) {
            switch (mode) {
                case AnimationMode.Fadeout:
                    // Counts the list being left, since difficulty still holds the old level until
                    // the fade finishes.
                    int rcount = Math.Min(ranking[difficulty].Count, animCounter.Length);

                    // check is there any item to show ? -> if not, show only one blank line
                    if (entries[0].Text == "") { rcount = 0; }

                    // variable i : current index
                    for (int i = 0; i < rcount; i++) {
                        // The last visible row gets 30 and each row above it 5 more: with 3 rows
                        // that is 40, 35, 30, so the last row fades first.
                        animCounter[i] = (rcount - 1 - i) * 5 + 30;
                    }

                    // fadeout remained line immediately
                    for (int i = rcount; i < animCounter.Length; i++) {
                        animCounter[i] = 0;
                    }

                    if (rcount == 0) {
                        // With nothing shown, row 4 alone gets 30 frames, so the fade still takes
                        // time before the refill.
                        animCounter[4] = 30;
                    }

                    break;

                case AnimationMode.Scrollin:
                    int count = ranking[difficulty].Count;
                    for (int i = 0; i < entries.Length; i++) {
                        if (i < count) {
                            // Higher rows start farther out: with 3 entries, row 0 gets 50, row 1
                            // gets 40 and row 2 gets 30, so the last row settles first; rows with
                            // no entry keep the 0 the fade left.
                            animCounter[i] = (count - 1 - i) * 10 + 30;
                        }

                        // Alpha is restored for every row because the fade left them all at 0.
                        entries[i].Alpha = 1;
                    }

                    if (count == 0) {
                        // Row 4 shows the placeholder and slides in alone.
                        entries[4].Text = "No entries";
                        animCounter[4] = 30;
                    }

                    break;

                default:
                    break;
            }
            animMode = mode;
        }

        protected void changeRanking(GameLevel difficulty) {
            // Level changes are ignored while a fade runs, but a slide-in can be interrupted.
            if (animMode == AnimationMode.Fadeout) { return; }

            next = (int)difficulty;
            if (next < 0) {
                next = ranking.Length - 1;
            } else if (next >= ranking.Length) {
                next = 0;
            }

            setAnimMode(AnimationMode.Fadeout);
        }

        protected string rankSuffix(int n) {
            string suffix;
            switch (n) {
                case 1:
                    suffix = "st";
                    break;

                case 2:
                    suffix = "nd";
                    break;

                case 3:
                    suffix = "rd";
                    break;

                default:
                    suffix = "th";
                    break;
            }

            return suffix;
        }

        protected override void Die() {
            // Releases every text and sprite created in the constructor.
            deadFlag = true;

            textHallOfAces.destroy();
            difficultyIndicator.destroy();
            arrowIndicator[0].Dispose();
            arrowIndicator[1].Dispose();
            tableHead.destroy();

            for (var i = 0; i < entries.Length; i++) { entries[i].destroy(); }

            fadeBlack.Dispose();
        }
    }
}
