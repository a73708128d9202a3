/*
 * Replay picker menu that reads the header of each replay file in the replay folder, lists them
 * fifteen rows per page with a footer row showing the sort order, and starts the chosen replay.
 * With a row focused, Left and Right turn pages, and with the footer focused they cycle the sort
 * mode. OK on a filled row loads the file and moves to Stage1, and Cancel closes the menu and
 * reactivates the parent. A failed load opens the nested OverrayWindow and deactivates this menu
 * until that window reactivates it. Row text is rebuilt from replays, pageNo and sMode on every
 * draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.IO;
using SdlDotNet.Core;
using SdlDotNet.Graphics;
using Video = SdlDotNet.Graphics.Video;
using Tao.OpenGl;
using static sample.sample;

namespace sample {
    class ReplayMenu : MenuList {
        /// <summary>
        /// These are rows per page; menuTexts has one more entry, index N_LINES, used as the
        /// footer.
        /// </summary>
        const int N_LINES=15;
        const float SPACE=20.0f;
        const int ARROWOFFSETMAX = 30;
        const int ARROWBASEOFFSET = 80;
        MenuList parent;        

        Sprite back;

        protected readonly string assemblyPath;
        protected string replayDirPath = ReplaySaveDirPath;
        ReplayInfo[] replays;
        int pageNo;
        readonly int lastPage;
        PointF basePoint;
        FloatingText headline;
        FloatingText pageIndicator;
        FloatingText tabelHead;
        FloatingText horizontalLine;
        FloatingText[] arrows;
        int arrowCounter;

        enum SortMode{
            Score, Name, Date, Level, Difficulty
        }
        /// <summary>
        /// Starts as Score, the enum's first value.
        /// </summary>
        SortMode sMode;
        const SortMode SMODE_LOWER = SortMode.Score;
        const SortMode SMODE_UPPER = SortMode.Difficulty;

        public ReplayMenu(MenuList parent, float z,int priority)
            : base(N_LINES + 1,0,N_LINES,priority) {
            if (Directory.Exists(replayDirPath)) {
                var files = Directory.GetFiles(replayDirPath);
                if (files.Length > 0) {
                    var list = new List<ReplayInfo>();
                    for (int i = 0; i < files.Length; i++) {
                        // IOException covers files that cannot be opened and headers cut short
                        // (EndOfStreamException derives from it), so such files are left out of
                        // the list.
                        try {
                            // The part after the last dot is taken as the extension; a name with
                            // no dot is compared whole.
                            var split = files[i].Split('.');
                            if (split[split.Length - 1] == Replay.REPLAY_EXTENSION) {
                                var temp = new ReplayInfo(files[i]);
                                // Replays whose header version differs from Replay.version are
                                // skipped, not listed.
                                if (temp.version == Replay.version) {
                                    list.Add(temp);
                                }
                            }
                        } catch (IOException) {
                        }
                    }
                    replays = list.ToArray();
                    // Sorted by name and then by score here; sortReplays below sorts again for the
                    // starting mode.
                    ListFunc.bubbleSort(replays,(v1, v2) => v1.name.CompareTo(v2.name));
                    ListFunc.bubbleSort(replays,(v1,v2)=>v1.score-v2.score,true);
                } else {
                    replays = new ReplayInfo[0];
                }
            } else  {
                replays = new ReplayInfo[0];
            }
            // This is the zero-based index of the last page: 16 replays give 15 / 15 = 1, two
            // pages, and 15 replays give 0, one page.
            lastPage = (replays.Length - 1) / N_LINES;
            if (lastPage < 0) lastPage = 0;
            this.parent = parent;
            // Made during the title's act, it would act on the same frame and take the press that
            // opened it as a choice of the first replay; waiting one frame lets the press go.
            delay = 1;
            basePoint = new PointF(clipped.Left+20, clipped.Bottom - 100);
            for (int i = 0; i < N_LINES; i++) {
                menuTexts[i].Align = Align.left;
                menuTexts[i].X = basePoint.X;
                // Rows start two SPACE steps below basePoint, leaving room for the table head at
                // basePoint and the dashed line one step down.
                menuTexts[i].Y = basePoint.Y - (i+2)*SPACE;
                menuTexts[i].Text = "No data";
                menuTexts[i].Z = z + 1;
            }

            //footmenu
            menuTexts[N_LINES].Align = Align.center;
            menuTexts[N_LINES].X = clipped.Left + clipped.Width / 2;
            menuTexts[N_LINES].Y = 25.0f;
            menuTexts[N_LINES].Z = z + 1;

            sortReplays();
            updatePage();

            back = new Sprite(clipped.Left + clipped.Width / 2, clipped.Top + clipped.Height / 2,
                z, Sprite.WhitePlain, 0, 0.0f,
                0.75f, AlphaOptions.normal, clipped.Width, clipped.Height);
            // Black backing at 0.75 alpha over the whole clipped area.
            back.Red = back.Green = back.Blue = 0;
            headline = new FloatingText(clipped.Left + clipped.Width / 2, clipped.Bottom - 10, "Replay", Align.center);
            // This first text uses zero-based values; updateGraphics replaces it with one-based
            // page numbers on each draw.
            pageIndicator = new FloatingText(clipped.Left + clipped.Width / 2, headline.Y - 40, "page " + pageNo + "/" + lastPage, Align.center);
            tabelHead = new FloatingText(basePoint.X, basePoint.Y,
                string.Format("{0,4} {1,5} {2,-8} {3,-9} {4, -10}", "Name", "Level", "Score", "Date", "Difficulty"),
                Align.left);
            horizontalLine = new FloatingText(basePoint.X, basePoint.Y-SPACE, "----------------------------------------", Align.left);
            arrows = new FloatingText[4];
            arrows[0]=new FloatingText(clipped.Left + clipped.Width / 2 - ARROWBASEOFFSET, pageIndicator.Y,"<",Align.center);
            arrows[1]=new FloatingText(clipped.Left + clipped.Width / 2 + ARROWBASEOFFSET, pageIndicator.Y,">",Align.center);
            headline.Z = z + 1;
            pageIndicator.Z = z + 1;
            tabelHead.Z = z + 1;
            horizontalLine.Z = z + 1;
            arrows[0].Z = z + 1;
            arrows[1].Z = z + 1;

            onDraw = updateGraphics;
        }
        protected override void succ() {
            // Acts on the first frame of a press, then, while the key is held past 30 frames,
            // repeats every 5 frames (31, 36, 41, ...).
            if (Input.inputState.Left == 1 || Input.inputState.Left > 30 && Input.inputState.Left % 5 == 1) {                
                // Focus below N_LINES is a replay row and pages wrap at both ends; focus N_LINES
                // is the footer, where the sort mode wraps between Score and Difficulty.
                if (focus < N_LINES) {
                    if (--pageNo < 0)
                        pageNo = lastPage;
                } else {
                    sMode--;
                    if (sMode < SMODE_LOWER) sMode = SortMode.Difficulty;
                    sortReplays();
                }
            }
            if (Input.inputState.Right == 1||Input.inputState.Right>30&&Input.inputState.Right%5==1) {
                if (focus < N_LINES) {
                    if (++pageNo > lastPage)
                        pageNo = 0;
                } else {
                    sMode++;
                    if (sMode > SortMode.Difficulty) sMode = SortMode.Score;
                    sortReplays();
                }
            }
            // Works out the index of the focused row across pages: page 2, row 3 is replays[33].
            // Rows past the end of the list ignore OK.
            if (focus < N_LINES && Input.inputState.Button[Button.OK] == 1 && pageNo * N_LINES + focus < replays.Length) {
                try {
                    GameVariables.Replay.loadFromFile(replays[pageNo * N_LINES + focus].filename);
                    MainObject.sceneManager.MoveTo(new Scenes.Stage1());
                    Die();
                } catch (Exception) {
                    new OverrayWindow(this, clipped.Left + clipped.Width / 2, clipped.Height / 2, back.Z + 10, priority - 10);
                    isActive = false;
                }
            }
            if (Input.inputState.Button[Button.Cancel] == 1) {
                returnToTitle();
            }
        }
        /// <summary>
        /// Reorders replays in place for the current mode; pageNo is kept, so the same page number
        /// now shows the new order.
        /// </summary>
        void sortReplays(){
            switch (sMode) {
                case SortMode.Score:
                    ListFunc.bubbleSort(replays, (v1, v2) => v1.score - v2.score, true);
                    break;
                case SortMode.Name:
                    ListFunc.bubbleSort(replays, (v1, v2) => v1.name.CompareTo(v2.name));
                    break;
                case SortMode.Level:
                    ListFunc.bubbleSort(replays, (v1, v2) => v1.level - v2.level, true);
                    break;
                case SortMode.Date:
                    ListFunc.bubbleSort(replays, (v1, v2) => v1.date.CompareTo(v2.date), true);
                    break;
                case SortMode.Difficulty:
                    ListFunc.bubbleSort(replays, (v1, v2) => ((int)v1.difficulty) - ((int)v2.difficulty));
                    break;
                default:
                    break;
            }
        }
        void updatePage() {
            for (int i = 0; i < N_LINES; i++) {
                int index = pageNo * N_LINES + i;
                // Level values under 6 show as the number padded with spaces and others as All,
                // the date prints as year/month/day and the difficulty as its enum name. Empty
                // rows show No data right-aligned in 24 characters inside a 41-character field.
                if (index < replays.Length)
                    menuTexts[i].Text = string.Format("{0,4}  {1,3}  {2,8} {3,4}/{4,2}/{5,2} {6,10}",
                        replays[index].name,
                        replays[index].level < 6 ? " " + replays[index].level+" " : "All",
                        replays[index].score,
                        replays[index].date.Year,
                        replays[index].date.Month,
                        replays[index].date.Day,
                        replays[index].difficulty);
                else
                    menuTexts[i].Text = 
                        string.Format("{0,-41}", 
                            string.Format("{0,24}", 
                                "No data"
                            )
                        );
            }
            // The footer shows the SortMode name.
            menuTexts[N_LINES].Text = "order : "+sMode;
        }
        void returnToTitle() {
            Die();
            parent.activate();
        }
        void updateGraphics() {
            pageIndicator.Text = "page " + (pageNo + 1)+"/"+(lastPage+1);
            // arrowCounter cycles from 0 to 30, so with integer division by 2 the arrows sit 80 to
            // 95 units from center and snap back to 80 each cycle.
            if(++arrowCounter>ARROWOFFSETMAX){
                arrowCounter=0;
            }
            arrows[0].X=clipped.Left + clipped.Width / 2 - (ARROWBASEOFFSET+arrowCounter/2);
            arrows[1].X=clipped.Left + clipped.Width / 2 + (ARROWBASEOFFSET+arrowCounter/2);

            updatePage();
        }
        /// <summary>
        /// Disposes the backing sprite and destroys the extra texts made in the constructor after
        /// base.Die.
        /// </summary>
        protected override void Die() {
            base.Die();
            back.Dispose();
            headline.destroy();
            pageIndicator.destroy();
            tabelHead.destroy();
            horizontalLine.destroy();
            arrows[0].destroy();
            arrows[1].destroy();
        }
        /// <summary>
        /// Single-line error box, a dark red 240 by 60 panel with yellow text, that closes on OK or
        /// Cancel and reactivates the menu that opened it.
        /// </summary>
        class OverrayWindow : MenuList {
            Sprite back;
            MenuList parent;
            public OverrayWindow(MenuList parent, float x, float y, float z, int priority)
                : base(1, 0, 0, priority) {
                this.parent = parent;
                // Made on the press that failed to load, so it waits one frame before taking a
                // press to close it.
                delay = 1;
                back = new Sprite(x, y, z, Sprite.WhitePlain, 0, 0.0f, 0.75f,
                                    AlphaOptions.normal,
                                    240, 60);
                back.Red = back.Green = back.Blue = 0f;
                back.Red = 0.5f;
                menuTexts[0] = new FloatingText(x, y+10, 
                                "Invalid replay file.", Align.center);
                menuTexts[0].Color = Color.Yellow;
                menuTexts[0].Z = z + 1;
            }
            /// <summary>
            /// base.succ runs first, then an OK or Cancel press hands control back to parent and
            /// removes this window.
            /// </summary>
            protected override void succ() {
                base.succ();
                if (Input.inputState.Button[Button.Cancel]==1
                    || Input.inputState.Button[Button.OK]==1) {
                    parent.activate();
                    Die();
                }
            }
            protected override void Die() {
                base.Die();
                back.Dispose();
            }
        }
    }
    /// <summary>
    /// Holds p path of saved replay.
    /// </summary>
    /// <remarks>
    /// It uses for a shortcut which means easy to read file-system.
    /// </remarks>
    struct ReplayInfo{
        public string filename;
        public string name;
        public int level;
        public int score;
        public DateTime date;
        public GameLevel difficulty;
        public int version;
        /// <summary>
        /// Reads the header in a fixed order: Int32 version, three characters of name, Int32 level,
        /// Int32 score, Int64 date in DateTime.ToBinary form, Int32 difficulty. A missing or short
        /// file throws an IOException, which the menu's file scan catches.
        /// </summary>
        public ReplayInfo(string filename) {
            this.filename = filename;
            using (var f = new FileStream(filename, FileMode.Open, FileAccess.Read)) {
                using (var bReader = new BinaryReader(f)) {
                    version = bReader.ReadInt32();
                    // ReadChars decodes with the reader's default UTF-8 encoding, so three
                    // characters may take more than three bytes.
                    char[] namearr = bReader.ReadChars(3);
                    name = new string(namearr);
                    level = bReader.ReadInt32();
                    score = bReader.ReadInt32();
                    date = DateTime.FromBinary(bReader.ReadInt64());
                    difficulty = (GameLevel)bReader.ReadInt32();
                }
            }
        }
    }
}
