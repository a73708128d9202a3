/*
 * Reads the joystick and keyboard each frame into one shared input state and tracks how long each
 * input is held. Update first lets CheckJoystick and CheckKeyboard set the prs direction flags and
 * presentButton entries. It then turns those flags into counts: a count rises by one each frame
 * its input is held and drops to 0 when it is not. The check methods only ever set flags to true,
 * so a released input is seen only after Clear resets them. setKeyState feeds replay input instead
 * of devices. map edits the joystick button table, and saveAssign and loadAssign store it in the
 * button config file.
 */
using System;
using System.IO;
using BtnAssign = sample.Button;

namespace sample
{
    /// <summary>
    /// Logical button indices into Input.Button and presentButton (0 shot/confirm, 1 bomb/cancel,
    /// 9 pause), and the hold count of a button pressed this frame.
    /// </summary>
    static class Button
    {
        public const int Shot = 0, Bomb = 1, Key3 = 2, Key4 = 3, Key5 = 4, Key6 = 5, Key7 = 6, Key8 = 7, Pause = 9, Key31 = 31;
        public const int OK = Shot, Cancel = Bomb, A = Shot;
        public const int pressed = 1;
    }

    class Input
    {
        const int MAX_BUTTON = 32;	// 最大のボタン数

        /// <summary>
        /// These hold the number of consecutive frames each direction has been held, or 0 when it
        /// is not held.
        /// </summary>
        public uint Up;
        public uint Down;
        public uint Left;
        public uint Right;

        /// <summary>
        /// These are the raw per-frame direction flags set by the device checks or setKeyState;
        /// Update folds them into the counts above.
        /// </summary>
        public bool prsUp;
        public bool prsDown;
        public bool prsLeft;
        public bool prsRight;

        /// <summary>
        /// ボタンの入力検知・カウント配列。
        /// 値が０の時のみ、キーが押されていないことを示します。
        /// </summary>
        public uint[] Button;
        /// <summary>
        /// Whether each logical button, indexed by the Button constants, is held on this frame.
        /// </summary>
        public bool[] presentButton;

        /// <summary>
        /// Hold count for each physical joystick button; this stays null when there is no joystick.
        /// </summary>
        public uint[] realButton;

        /// <summary>
        /// Maps a physical joystick button index to a logical button index, and starts as the
        /// identity.
        /// </summary>
        byte[] buttonAssign;

        public bool Quit;

        private SdlDotNet.Input.Joystick joystick;
        private bool joystickFlag;
        private SdlDotNet.Input.KeyboardState keyState;

        public static Input inputState;

        public bool HasJoystick { get { return joystickFlag; } }
        /// <summary>
        /// Counts the frames Delete has been held; it is 1 on the first frame of a press.
        /// </summary>
        public uint FpsDisplaySwitchKey { get; private set; }
        /// <summary>
        /// This is sqrt(2)/2 × 0.75 ≈ 0.530. The axis checks use half of it, about 0.265.
        /// </summary>
        private float threshold = (float)Math.Sqrt(2) / 2.0f * 0.75f;

        public Input()
        {
            // 起動時の初期化
            this.Up = this.Down = this.Left = this.Right = 0;
            this.Button = new uint[MAX_BUTTON];
            this.presentButton = new bool[MAX_BUTTON];
            this.buttonAssign = new byte[MAX_BUTTON];
            this.realButton = null;
            for (byte i = 0; i < MAX_BUTTON; i++)
            {
                this.presentButton[i] = false;
                this.Button[i] = 0;
                this.buttonAssign[i] = i;
            }

            // Only the first joystick is opened, and realButton is sized to its number of buttons.
            if (SdlDotNet.Input.Joysticks.NumberOfJoysticks > 0)
            {
                joystick = SdlDotNet.Input.Joysticks.OpenJoystick(0);
                joystickFlag = true;
                realButton = new uint[joystick.NumberOfButtons];
            }
            else
                joystickFlag = false;

            keyState = new SdlDotNet.Input.KeyboardState();
        }

        /// <summary>
        /// 入力（と、以下で定義している入力検知配列）をすべて切る
        /// </summary>
        public void Clear()
        {
            // Only the raw flags are cleared; the hold counts fall to 0 on the next Update.
            this.prsUp = this.prsDown = this.prsLeft = this.prsRight = false;
            for (int i = 0; i < MAX_BUTTON; i++) presentButton[i] = false;
        }

        public void Update()
        {
            // 各デバイスのボタンの状態より仮入力状態の最新情報を更新する。
            // HoldCount更新にprs**も必須なので、実入力判定より先に行う必要がある
            if (joystickFlag)
                CheckJoystick();

            CheckKeyboard();

            // 仮入力状態の情報から、ボタンが現在押されているかと、何フレーム押され続けているかを更新する
            this.Up = this.prsUp ? (this.Up + 1) : 0;
            this.Down = this.prsDown ? (this.Down + 1) : 0;
            this.Left = this.prsLeft ? (this.Left + 1) : 0;
            this.Right = this.prsRight ? (this.Right + 1) : 0;

            for (int i = 0; i < MAX_BUTTON; i++)
            {
                // Button[i] counts held frames in the same way as the direction counts.
                if (this.presentButton[i])
                    this.Button[i]++;
                else
                    this.Button[i] = 0;
            }
        }

        private void CheckJoystick()
        {
            float xPos, yPos;
            // Results from here on are written into the shared Input.inputState.
            xPos = joystick.GetAxisPosition(SdlDotNet.Input.JoystickAxis.Horizontal);
            yPos = joystick.GetAxisPosition(SdlDotNet.Input.JoystickAxis.Vertical);

            // 2Pコン用
            SdlDotNet.Input.JoystickHatStates hatState = joystick.GetHatState(0);
            // The checks treat each axis as running from 0 to 1: right needs x above about 0.735
            // and left needs x below about 0.265. A hat direction counts as well.
            if (xPos > 1 - threshold * 0.5f || (hatState & SdlDotNet.Input.JoystickHatStates.Right) > 0) 
                inputState.prsRight = true;
            if (xPos < threshold * 0.5f || (hatState & SdlDotNet.Input.JoystickHatStates.Left) > 0) 
                inputState.prsLeft = true;
            if (yPos > 1 - threshold * 0.5f || (hatState & SdlDotNet.Input.JoystickHatStates.Down) > 0) 
                inputState.prsDown = true;
            if (yPos < threshold * 0.5f || (hatState & SdlDotNet.Input.JoystickHatStates.Up) > 0) 
                inputState.prsUp = true;

            for (int i = 0; i < realButton.Length; i++)
            {
                if (joystick.GetButtonState(i) == SdlDotNet.Input.ButtonKeyState.Pressed)
                {
                    realButton[i]++;
                    // Physical button i sets logical button buttonAssign[i], so a remap moves
                    // joystick buttons only, while the keyboard keys below are fixed.
                    inputState.presentButton[buttonAssign[i]] = true;
                }
                else
                    realButton[i] = 0;
            }
        }

        private void CheckKeyboard()
        {
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.LeftArrow))
                inputState.prsLeft = true;
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.RightArrow))
                inputState.prsRight = true;
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.UpArrow))
                inputState.prsUp = true;
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.DownArrow))
                inputState.prsDown = true;

            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.Z))
                inputState.presentButton[BtnAssign.Shot] = true;
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.X))
                inputState.presentButton[BtnAssign.Bomb] = true;
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.C))
                inputState.presentButton[BtnAssign.Key3] = true;
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.V))
                inputState.presentButton[BtnAssign.Key4] = true;
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.B))
                inputState.presentButton[BtnAssign.Key5] = true;
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.A))
                inputState.presentButton[BtnAssign.Key6] = true;
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.S))
                inputState.presentButton[BtnAssign.Key7] = true;

            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.Escape))
                inputState.presentButton[BtnAssign.Pause] = true;

            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.F3))
                inputState.presentButton[BtnAssign.Key8] = true;
            // F4 sets Key7, the same button as S.
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.F4))
                inputState.presentButton[BtnAssign.Key7] = true;

            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.I))
                inputState.presentButton[BtnAssign.Key31] = true;
            // Q posts a quit event straight away instead of setting a button.
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.Q))
                SdlDotNet.Core.Events.AddEvent(new SdlDotNet.Core.QuitEventArgs());

            // FPS表示（トグル）
            if (SdlDotNet.Input.Keyboard.IsKeyPressed(SdlDotNet.Input.Key.Delete))
                FpsDisplaySwitchKey++;
            else
                FpsDisplaySwitchKey = 0;
        }

        /// <summary>
        /// デモ再生用にInputのボタン状態を更新する。<para/>
        /// ボタンが排他的である場合、どちらの方向にも入力していなければ<para/>
        /// <paramref name="up"/>が<c>true</c>ならば<paramref name="down"/>には<c>false</c>を、<para/>
        /// <paramref name="left"/>と<paramref name="right"/>どちらが<c>true</c>でもいずれか一方にのみ<c>true</c>を
        /// <paramref name="up"/>、<paramref name="down"/>両方が偽の場合は<paramref name="left"/>と
        /// <paramref name="right"/>の両方に<c>false</c>。
        /// どちらかが正ならばいずれかにのみ<c>true</c>を渡すようにしてください。
        /// </summary>
        /// <param name="up"></param>
        /// <param name="down"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        public void setKeyState(bool up, bool down, bool left, bool right, bool b1, bool b2)
        {
            // Only Shot and Bomb are set here; the other buttons keep their current flags.
            this.prsUp = up;
            this.prsDown = down;
            this.prsLeft = left;
            this.prsRight = right;
            this.presentButton[BtnAssign.Shot] = b1;
            this.presentButton[BtnAssign.Bomb] = b2;
        }

        /// <summary>
        /// Gives physical button from the logical button to. If another physical button already had
        /// to, the two entries swap, so a table that is a one-to-one mapping stays one-to-one.
        /// Example: table [0,1,2] with map(0,2) finds 2 at index 2, giving [2,1,0]. If no other
        /// index holds to, the loop runs to the end and from is simply set to to.
        /// </summary>
        public void map(byte from, byte to)
        {
            int i = 0;
            for (; i < this.buttonAssign.Length; i++)
            {
                if (this.buttonAssign[i] == to && i != from)
                {
                    byte temp = this.buttonAssign[from];
                    this.buttonAssign[from] = to;
                    this.buttonAssign[i] = temp;
                    break;
                }
            }

            if (i == buttonAssign.Length)
                buttonAssign[from] = to;
        }

        /// <summary>
        /// Does the reverse lookup: returns the first physical index mapped to logical button num,
        /// or -1 if there is none.
        /// </summary>
        public int getRealButtonNum(byte num)
        {
            for (int i = 0; i < this.buttonAssign.Length; i++)
            {
                if (this.buttonAssign[i] == num)
                    return i;
            }

            return -1;
        }

        /// <summary>
        /// The joystick subsystem is initialized before the first Input is built, because that
        /// constructor may open a joystick.
        /// </summary>
        static Input()
        {
            SdlDotNet.Input.Joysticks.Initialize();
            inputState = new Input();
        }

        /// <summary>
        /// Replaces the shared state with a fresh one, which resets the map to the identity, and
        /// then loads a saved map if the config file exists.
        /// </summary>
        public static void Init()
        {
            inputState = new Input();
           
            if (File.Exists(sample.ButtonConfigfilePath))
                loadAssign();
        }

        /// <summary>
        /// Writes the map as one byte per entry, MAX_BUTTON bytes in all, truncating any existing
        /// file first.
        /// </summary>
        public static void saveAssign()
        {
            using (FileStream stream = new FileStream(sample.ButtonConfigfilePath,
                File.Exists(sample.ButtonConfigfilePath) ? FileMode.Truncate : FileMode.Create))
            {
                using (BinaryWriter writer = new BinaryWriter(stream))
                {
                    for (int i = 0; i < Input.inputState.buttonAssign.Length; i++)
                    {
                        writer.Write(Input.inputState.buttonAssign[i]);
                    }
                }
            }
        }

        /// <summary>
        /// Reads back up to MAX_BUTTON bytes. On a short file, ReadByte throws
        /// EndOfStreamException, which is an IOException, so reading stops and the remaining
        /// entries keep their current values.
        /// </summary>
        static void loadAssign()
        {
            using (FileStream stream = new FileStream(sample.ButtonConfigfilePath, FileMode.Open))
            {
                using (BinaryReader reader = new BinaryReader(stream))
                {
                    try
                    {
                        for (int i = 0; i < Input.inputState.buttonAssign.Length; i++)
                        {
                            inputState.buttonAssign[i] = reader.ReadByte();
                        }
                    }
                    catch (IOException) { }
                }
            }
        }
    }
}
