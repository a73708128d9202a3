/*
 * Records six inputs frame by frame, plays them back, and stores them in a binary file with a
 * header and a byte checksum. Recording calls save once per frame. Playback needs setIterator
 * once, then load once per frame, which pushes the next recorded frame into Input. saveToFile
 * packs each frame into one byte; loadFromFile reverses that, replaces the in-memory log, then
 * resets GameVariables into replay mode with the stored level and seed.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using Object = System.Object;

namespace sample {
    class Replay {
        public const int version = 201308110;

        public const string REPLAY_DIRECTORYNAME = "replay";
        public const string REPLAY_EXTENSION = "lbrep";

        /// <summary>
        /// One list per key, all of equal length, since every path that adds appends to all six;
        /// index i in each is the same frame.
        /// </summary>
        private Dictionary<KeyType, LinkedList<bool>> inputLog;
        /// <summary>
        /// Read positions used by load; both setIterator and saveToFile replace them.
        /// </summary>
        private Dictionary<KeyType, IEnumerator<bool>> iterators;
        /// <summary>
        /// Frames recorded; sets how many bytes saveToFile packs and writes.
        /// </summary>
        private int count;

        /// <summary>
        /// Each value is also the bit index in the packed byte: Up is bit 0 through Bomb at bit 5.
        /// </summary>
        private enum KeyType : int {
            Up = 0,
            Down,
            Left,
            Right,
            Shot,
            Bomb
        }

        public Replay() {
            inputLog = new Dictionary<KeyType, LinkedList<bool>>();
            inputLog.Add(KeyType.Up , new LinkedList<bool>());
            inputLog.Add(KeyType.Down , new LinkedList<bool>());
            inputLog.Add(KeyType.Left , new LinkedList<bool>());
            inputLog.Add(KeyType.Right , new LinkedList<bool>());
            inputLog.Add(KeyType.Shot , new LinkedList<bool>());
            inputLog.Add(KeyType.Bomb , new LinkedList<bool>());
            count = 0;
        }

        public void save() {
            inputLog[KeyType.Up].AddLast( Input.inputState.prsUp );
            inputLog[KeyType.Down].AddLast( Input.inputState.prsDown );
            inputLog[KeyType.Left].AddLast( Input.inputState.prsLeft );
            inputLog[KeyType.Right].AddLast( Input.inputState.prsRight );
            inputLog[KeyType.Shot].AddLast( Input.inputState.presentButton[Button.Shot] );
            inputLog[KeyType.Bomb].AddLast( Input.inputState.presentButton[Button.Bomb] );
            count++;
        }

        /// <summary>
        /// Must run before the first load; calling it again restarts playback from frame 0.
        /// </summary>
        public void setIterator() {
            iterators = new Dictionary<KeyType, IEnumerator<bool>>();
            iterators.Add( KeyType.Up , inputLog[KeyType.Up].GetEnumerator() );
            iterators.Add( KeyType.Down , inputLog[KeyType.Down].GetEnumerator() );
            iterators.Add( KeyType.Left , inputLog[KeyType.Left].GetEnumerator() );
            iterators.Add( KeyType.Right , inputLog[KeyType.Right].GetEnumerator() );
            iterators.Add( KeyType.Shot , inputLog[KeyType.Shot].GetEnumerator() );
            iterators.Add( KeyType.Bomb , inputLog[KeyType.Bomb].GetEnumerator() );
        }

        public void load() {
            // All six advance in step so their Current values describe the same frame.
            iterators[KeyType.Up].MoveNext();
            iterators[KeyType.Down].MoveNext();
            iterators[KeyType.Left].MoveNext();
            iterators[KeyType.Right].MoveNext();
            iterators[KeyType.Shot].MoveNext();
            iterators[KeyType.Bomb].MoveNext();

            Input.inputState.setKeyState(
                iterators[KeyType.Up].Current , 
                iterators[KeyType.Down].Current , 
                iterators[KeyType.Left].Current , 
                iterators[KeyType.Right].Current , 
                iterators[KeyType.Shot].Current , 
                iterators[KeyType.Bomb].Current );
        }

        public class FailedSavingReplayException : Exception {
            public FailedSavingReplayException(string message) : base(message) { }
        }

        /// <summary>
        /// Writes version, name, level, score, time, difficulty, seed, count, checksum and then the
        /// log bytes. The name goes out as raw chars with no length prefix and loadFromFile reads
        /// exactly 3 back, so it must be 3 chars long to keep later fields aligned.
        /// </summary>
        public void saveToFile( string fileName , char[] name , int level , int score , int difficulty , uint randSeed ) {
            try {
                // FileMode.Create overwrites any existing file of that name.
                using ( FileStream fsWrite = new FileStream( fileName , FileMode.Create ) ) {
                    using( BinaryWriter bwWrite = new BinaryWriter( fsWrite ) ) {
                        bwWrite.Write( version );
                        bwWrite.Write( name );
                        bwWrite.Write( level );
                        bwWrite.Write( score );
                        bwWrite.Write( DateTime.Now.ToBinary() );
                        bwWrite.Write( difficulty );
                        bwWrite.Write( randSeed );
                        bwWrite.Write( count );
                        uint sum = 0;
                        byte[] log = new byte[count];
                        // Reuses the iterators field, so a playback position from setIterator is
                        // lost; call setIterator again before load.
                        iterators = new Dictionary<KeyType , IEnumerator<bool>>();
                        foreach ( KeyType type in inputLog.Keys ) {
                            iterators.Add( type , inputLog[type].GetEnumerator() );
                        }

                        for ( int i = 0 ; i < count ; i++ ) {
                            iterators[KeyType.Up].MoveNext();
                            iterators[KeyType.Down].MoveNext();
                            iterators[KeyType.Left].MoveNext();
                            iterators[KeyType.Right].MoveNext();
                            iterators[KeyType.Shot].MoveNext();
                            iterators[KeyType.Bomb].MoveNext();
                            // For example, Up and Shot held gives 1 + 16 = 17.
                            log[i] = (byte)(
                                   (iterators[KeyType.Up].Current ? ( 1 << (int)KeyType.Up ) : 0)
                                 | (iterators[KeyType.Down].Current ? ( 1 << (int)KeyType.Down ) : 0)
                                 | (iterators[KeyType.Left].Current ? ( 1 << (int)KeyType.Left ) : 0)
                                 | (iterators[KeyType.Right].Current ? ( 1 << (int)KeyType.Right ) : 0)
                                 | (iterators[KeyType.Shot].Current ? ( 1 << (int)KeyType.Shot ) : 0)
                                 | (iterators[KeyType.Bomb].Current ? ( 1 << (int)KeyType.Bomb ) : 0)
                            );
                            // The uint sum wraps modulo 2^32; it only has to match getCheckSum on
                            // load.
                            sum += log[i];
                        }

                        bwWrite.Write( sum );
                        bwWrite.Write( log );
                    }
                }
            }
            catch ( UnauthorizedAccessException ) {
                // Every failure, including the catch-all, reaches callers only as
                // FailedSavingReplayException with a short message.
                throw new FailedSavingReplayException( "failed to create replay file" );
            }
            catch ( IOException ) {
                throw new FailedSavingReplayException( "writing error" );
            }
            catch ( Exception ) {
                throw new FailedSavingReplayException( "unknown error" );
            }
        }

        public void loadFromFile( string filename ) {
            GameLevel level;
            uint randSeed;
            using( FileStream fsRead = new FileStream( filename , FileMode.Open , FileAccess.Read ) ) {
                using( BinaryReader brRead = new BinaryReader( fsRead ) ) {
                    // Header fields are read in write order but only some are kept; the version is
                    // not compared with the constant.
                    brRead.ReadInt32();// replay file version
                    brRead.ReadChars( 3 );// player name
                    brRead.ReadInt32();// best rank
                    brRead.ReadInt32();// best score
                    DateTime.FromBinary( brRead.ReadInt64() );// replay created time
                    // This slot holds what saveToFile wrote as difficulty, so the GameLevel comes
                    // from that argument, not from level.
                    level = (GameLevel)brRead.ReadInt32();// game play level
                    randSeed = brRead.ReadUInt32();//game's random seed
                    int count = brRead.ReadInt32();// data length
                    uint sum = brRead.ReadUInt32();// check sum

                    // ReadBytes may return fewer than count bytes on a short file; the checksum
                    // then covers what was read, and count is taken from log.Length below.
                    byte[] log = brRead.ReadBytes( count );

                    // On mismatch the throw happens before the lists are cleared, so the previous
                    // log stays intact.
                    if ( !checkSum( sum , log ) ) {
                        throw new Exception( "check sum error" );
                    }

                    foreach ( KeyType type in inputLog.Keys ) {
                        inputLog[type].Clear();
                    }

                    // Splits each byte back into the six lists by bit; 17 gives Up and Shot true
                    // and the rest false.
                    for ( int i = 0 ; i < log.Length ; i++ ) {
                        inputLog[KeyType.Up].AddLast( ( log[i] & ( 1 << (int)KeyType.Up ) ) != 0 );
                        inputLog[KeyType.Down].AddLast( ( log[i] & ( 1 << (int)KeyType.Down ) ) != 0 );
                        inputLog[KeyType.Left].AddLast( ( log[i] & ( 1 << (int)KeyType.Left ) ) != 0 );
                        inputLog[KeyType.Right].AddLast( ( log[i] & ( 1 << (int)KeyType.Right ) ) != 0 );
                        inputLog[KeyType.Shot].AddLast( ( log[i] & ( 1 << (int)KeyType.Shot ) ) != 0 );
                        inputLog[KeyType.Bomb].AddLast( ( log[i] & ( 1 << (int)KeyType.Bomb ) ) != 0 );
                    }
                    this.count = log.Length;
                }
            }

            // Runs after the file is closed, and only if reading and the checksum both succeeded.
            GameVariables.Reset( level , randSeed , GameMode.Replay );
        }

        protected bool checkSum( uint sum , byte[] stream ) {
            return sum == getCheckSum( stream );
        }

        /// <summary>
        /// Plain byte sum that ignores order; for example, bytes 17 and 3 give 20.
        /// </summary>
        protected uint getCheckSum( byte[] stream ) {
            uint check = 0;

            for ( int i = 0 ; i < stream.Length ; i++ ) {
                check += stream[i];
            }

            return check;
        }
    }
}
