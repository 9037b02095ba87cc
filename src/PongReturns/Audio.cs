/*
 * Keeps the game's two songs and ten sound effects in static fields, which loadContent fills from
 * the content manager's sounds folder. Menu and play ask for their songs through startSong, which
 * tells MediaPlayer to play only when the requested song differs from currentSong. initialize
 * clears currentSong, so the next start call plays its song again from the beginning. loadContent
 * must run before any play or start call.
 */
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace PongReturns
{
    /// <summary>
    /// The songs of the menu and of play, and the sound effects.
    /// </summary>
    class Audio
    {
        private static Song menuSong;
        private static Song gameSong;
        /// <summary>
        /// The song last handed to MediaPlayer, or null; startSong compares it by reference.
        /// </summary>
        private static Song currentSong;
        private static SoundEffect ballHit;
        private static SoundEffect point;
        private static SoundEffect noEffinWay;
        private static SoundEffect gameOver;
        private static SoundEffect p1Win;
        private static SoundEffect p2Win;
        private static SoundEffect powerChangeBall;
        private static SoundEffect powerChangePaddle;
        private static SoundEffect powerWall;
        private static SoundEffect powerWarp;

        /// <summary>
        /// Forgets the song playing, so the next start call starts its song again.
        /// </summary>
        public static void initialize()
        {
            currentSong = null;
        }

        public static void loadContent(ContentManager Content)
        {
            // Names are relative to the content manager's root directory; if any asset is missing,
            // Load throws and the fields after it stay unset.
            menuSong = Content.Load<Song>("sounds\\menuSong");
            gameSong = Content.Load<Song>("sounds\\gameSong");
            ballHit = Content.Load<SoundEffect>("sounds\\ballHit");
            point = Content.Load<SoundEffect>("sounds\\point");
            noEffinWay = Content.Load<SoundEffect>("sounds\\noEffinWay");
            gameOver = Content.Load<SoundEffect>("sounds\\gameOver");
            p1Win = Content.Load<SoundEffect>("sounds\\p1Win");
            p2Win = Content.Load<SoundEffect>("sounds\\p2Win");
            powerChangeBall = Content.Load<SoundEffect>("sounds\\powerChangeBall");
            powerChangePaddle = Content.Load<SoundEffect>("sounds\\powerChangePaddle");
            powerWall = Content.Load<SoundEffect>("sounds\\powerWall");
            powerWarp = Content.Load<SoundEffect>("sounds\\powerWarp");
        }

        /// <summary>
        /// Called every frame of the menu; starts its song, looping, unless it is playing.
        /// </summary>
        public static void startMenuSong()
        {
            startSong(menuSong);
        }

        /// <summary>
        /// Called every frame of play; starts its song, looping, unless it is playing.
        /// </summary>
        public static void startGameSong()
        {
            startSong(gameSong);
        }

        private static void startSong(Song song)
        {
            // A repeated call with the same song returns here, so the song is not restarted every
            // frame; switching between the menu song and the game song passes this check.
            if (currentSong == song)
                return;
            currentSong = song;
            // Set before Play so the song loops when it reaches its end.
            MediaPlayer.IsRepeating = true;
            MediaPlayer.Play(song);
        }

        /// <summary>
        /// Each of these plays its loaded effect once per call; it throws if loadContent has not
        /// run, since the field is then still null.
        /// </summary>
        public static void playBallHitSound() { ballHit.Play(); }
        public static void playPoint() { point.Play(); }
        public static void playNoEffinWay() { noEffinWay.Play(); }
        public static void playGameOverSound() { gameOver.Play(); }
        public static void playP1Win() { p1Win.Play(); }
        public static void playP2Win() { p2Win.Play(); }
        public static void playPowerChangeBallSound() { powerChangeBall.Play(); }
        public static void playPowerChangePaddleSound() { powerChangePaddle.Play(); }
        public static void playPowerWallSound() { powerWall.Play(); }
        public static void playPowerWarpSound() { powerWarp.Play(); }
    }
}
