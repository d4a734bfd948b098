/*
 * Keeps every short sound effect in a table keyed by the SoundEffects enum and plays them at
 * volumes derived from shared settings, while music runs as cues through an XACT audio engine.
 * Load must run first: it fills the table and creates the engine, category and banks that Update,
 * PlaySong and SetMusicVolume use. The Play overloads all funnel into the three-argument version,
 * which picks voice or effect volume from the enum name.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Aardvark;

namespace Resources
{
    public static class Audio
    {
        /// <summary>
        /// Filled by Load; Play skips any effect missing from it.
        /// </summary>
        static Dictionary<Aardvark.SoundEffects, SoundEffect> sounds = new Dictionary<Aardvark.SoundEffects, SoundEffect>();
        static AudioEngine engine; //wraps everything together.
        static SoundBank soundBank; //for cues.
        static WaveBank waveBank; //for streams.
        /// <summary>
        /// The engine's Music category; SetMusicVolume sets one volume for every cue in it.
        /// </summary>
        static AudioCategory category;
        /// <summary>
        /// The cue last started by PlaySong, kept so it can be stopped before another song begins.
        /// </summary>
        static Cue music = null;
        static AudioListener listener = new AudioListener();

        public static void Load(ContentManager Content)
        {
            // Clearing first lets Load run again, since Dictionary.Add throws on a key that is
            // already present.
            sounds.Clear();
            sounds.Add(Aardvark.SoundEffects.paddleBonk, Content.Load<SoundEffect>("Sound/Waves/boing_"));
            sounds.Add(Aardvark.SoundEffects.paddleWarp, Content.Load<SoundEffect>("Sound/Waves/warp_"));
            sounds.Add(Aardvark.SoundEffects.paddleGrow, Content.Load<SoundEffect>("Sound/Waves/grow_"));
            sounds.Add(Aardvark.SoundEffects.ballHitBlock, Content.Load<SoundEffect>("Sound/Waves/bong_"));
            sounds.Add(Aardvark.SoundEffects.ballHitMetal, Content.Load<SoundEffect>("Sound/Waves/bing_"));
            sounds.Add(Aardvark.SoundEffects.ballHitWall, Content.Load<SoundEffect>("Sound/Waves/bonk_"));
            sounds.Add(Aardvark.SoundEffects.ballHitGlass, Content.Load<SoundEffect>("Sound/Waves/clink_"));
            sounds.Add(Aardvark.SoundEffects.switchBlock, Content.Load<SoundEffect>("Sound/Waves/switch_"));
            sounds.Add(Aardvark.SoundEffects.explosion, Content.Load<SoundEffect>("Sound/Waves/explosion_"));
            sounds.Add(Aardvark.SoundEffects.pew, Content.Load<SoundEffect>("Sound/Waves/pew_"));
            sounds.Add(Aardvark.SoundEffects.powerUp, Content.Load<SoundEffect>("Sound/Waves/powerup_"));
            sounds.Add(Aardvark.SoundEffects.extraLife, Content.Load<SoundEffect>("Sound/Waves/xtralife_"));
            sounds.Add(Aardvark.SoundEffects.menu, Content.Load<SoundEffect>("Sound/Waves/menu_"));
            sounds.Add(Aardvark.SoundEffects.select, Content.Load<SoundEffect>("Sound/Waves/select_"));
            sounds.Add(Aardvark.SoundEffects.cancel, Content.Load<SoundEffect>("Sound/Waves/cancel_"));
            sounds.Add(Aardvark.SoundEffects.error, Content.Load<SoundEffect>("Sound/Waves/error_"));
            sounds.Add(Aardvark.SoundEffects.cursor, Content.Load<SoundEffect>("Sound/Waves/cursor_"));
            sounds.Add(Aardvark.SoundEffects.erase, Content.Load<SoundEffect>(@"Sound/Waves/erase_"));
            sounds.Add(Aardvark.SoundEffects.undo, Content.Load<SoundEffect>(@"Sound/Waves/undo_"));
            sounds.Add(Aardvark.SoundEffects.v_3ball, Content.Load<SoundEffect>("Sound/Waves/v-3ball"));
            sounds.Add(Aardvark.SoundEffects.v_5ball, Content.Load<SoundEffect>("Sound/Waves/v-5ball"));
            sounds.Add(Aardvark.SoundEffects.v_9ball, Content.Load<SoundEffect>("Sound/Waves/v-9ball"));
            sounds.Add(Aardvark.SoundEffects.v_Begin, Content.Load<SoundEffect>("Sound/Waves/v-begin"));
            sounds.Add(Aardvark.SoundEffects.v_BombBall, Content.Load<SoundEffect>("Sound/Waves/v-bombBall"));
            sounds.Add(Aardvark.SoundEffects.v_ExtraLife, Content.Load<SoundEffect>("Sound/Waves/v-extraLife"));
            sounds.Add(Aardvark.SoundEffects.v_Guns, Content.Load<SoundEffect>("Sound/Waves/v-guns"));
            sounds.Add(Aardvark.SoundEffects.v_InvalidLevel, Content.Load<SoundEffect>("Sound/Waves/v-invalidLevel"));
            sounds.Add(Aardvark.SoundEffects.v_LevelComplete, Content.Load<SoundEffect>("Sound/Waves/v-levelComplete"));
            sounds.Add(Aardvark.SoundEffects.v_MegaBeam, Content.Load<SoundEffect>("Sound/Waves/v-megaBeam"));
            sounds.Add(Aardvark.SoundEffects.v_Perfect, Content.Load<SoundEffect>("Sound/Waves/v-perfect"));
            sounds.Add(Aardvark.SoundEffects.v_Points, Content.Load<SoundEffect>("Sound/Waves/v-points"));
            sounds.Add(Aardvark.SoundEffects.v_SlowBall, Content.Load<SoundEffect>("Sound/Waves/v-slowBall"));
            sounds.Add(Aardvark.SoundEffects.v_WidePaddle, Content.Load<SoundEffect>("Sound/Waves/v-widePaddle"));
            sounds.Add(Aardvark.SoundEffects.v_Welcome, Content.Load<SoundEffect>("Sound/Waves/v-welcome"));

            // The engine must exist before the category and banks, which are all created from it;
            // the wave bank holds the audio that the sound bank's cues play.
            engine = new AudioEngine("Content/Sound/Aardvark Music.xgs");
            category = engine.GetCategory("Music");
            soundBank = new SoundBank(engine, "Content/Sound/Sound Bank.xsb");
            waveBank = new WaveBank(engine, "Content/Sound/Wave Bank.xwb");

        }

        /// <summary>
        /// XACT needs AudioEngine.Update called regularly for cues to keep playing and pick up
        /// changes.
        /// </summary>
        public static void Update()
        {
            engine.Update();
        }

        public static void PlaySong(string name)
        {
            // Any playing cue is stopped immediately, so songs never overlap.
            if ( Audio.music != null && Audio.music.IsPlaying ) { Audio.music.Stop(AudioStopOptions.Immediate); }
            music = soundBank.GetCue(name);
            SetMusicVolume();
            music.Play();
        }

        public static void SetMusicVolume()
        {           
            // Example: a musicVolume of 4.5 gives 4.5 / 2.25 = 2.0; 2.25 gives 1.0.
            Audio.category.SetVolume(GameObjects.musicVolume / 2.25f);
        }

        public static void Play(Aardvark.SoundEffects soundEffect)
        {
            Play(soundEffect, 0, 0);
        }

        public static void Play(Aardvark.SoundEffects soundEffect, float pan)
        {
            Play(soundEffect, 0, pan);
        }
        /// <summary>
        /// Example: soundVolume 2 gives 2 / 4 = 0.5, then halved to 0.25; voices use voiceVolume
        /// the same way.
        /// </summary>
        public static void Play(Aardvark.SoundEffects soundEffect, float pitch, float pan)
        {
            if (sounds.ContainsKey(soundEffect))
            {
                float volume;

                // Voice clips are told apart only by the v_ prefix of their enum names, so a new
                // voice entry needs that prefix to use the voice volume.
                if (soundEffect.ToString().StartsWith("v_"))
                {
                    //voice.
                    volume = GameObjects.voiceVolume / 4f;
                }
                else
                {
                    //SFX.
                    volume = GameObjects.soundVolume / 4f;
                    // Effects get a tiny random pitch shift of at most 0.001 either way; voices
                    // keep the pitch they are given.
                    pitch += Utility.Randomizer.Float(-0.001f, 0.001f);
                }

                //universal.
                volume *= 0.5f;

                // Pitch and pan are passed through Utility.Limit.Float with bounds -1 and 1, the
                // range SoundEffect.Play accepts for both.
                sounds[soundEffect].Play(volume, Utility.Limit.Float(pitch, -1, 1), Utility.Limit.Float(pan, -1, 1));
            }
        }
    }
}
