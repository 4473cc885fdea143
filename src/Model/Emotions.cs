/*
 * Holds a character's four needs as values clamped to 0..1 and derives a mood and a facial
 * expression from them. Time away lowers every value in proportion to elapsed time through login,
 * player actions raise or lower single values by fixed amounts, and update overwrites all four
 * from server percentages. Low hungriness and sleepiness mean hungrier and sleepier, since the
 * mood checks treat low values as need and eat raises hungriness.
 */
using UnityEngine;
using SimpleJSON;
using System;

namespace Model {
    using _ = Utils.JsonKeys.Emotions;

    [System.Serializable]
    public class Emotions {

        private const float HAPPINESS_DEFAULT = 0.3f;
        private const float HUNGRINESS_DEFAULT = 0.25f;
        private const float CLEANLINESS_DEFAULT = 0.20f;
        private const float SLEEPINESS_DEFAULT = 0.5f;

        /// <summary>
        /// Amount each value drops over a full 24 hours away; shorter absences take a proportional
        /// share.
        /// </summary>
        private const float HAPPINESS_REDUCTION_24_HOURS = 0.8f;
        private const float HUNGRINESS_REDUCTION_24_HOURS = 0.5f;
        private const float CLEANLINESS_REDUCTION_24_HOURS = 1f;
        private const float SLEEPINESS_REDUCTION_24_HOURS = 0.8f;

        private float _happiness;
        private float _hungriness;
        private float _cleanliness;
        private float _sleepiness;
        private DateTime _timestamp;

        public Emotions() {
            _happiness = HAPPINESS_DEFAULT;
            _hungriness = HUNGRINESS_DEFAULT;
            _cleanliness = CLEANLINESS_DEFAULT;
            _sleepiness = SLEEPINESS_DEFAULT;
            _timestamp = DateTime.Now;
        }

        // Change in Emotions
        public void login() {
            // Decay is linear in elapsed seconds and capped at one day. Example: 12 hours away
            // gives 0.5, so happiness drops 0.4, hungriness 0.25, cleanliness 0.5 and sleepiness
            // 0.4, each clamped at 0; the timestamp is then reset so the next login counts only
            // from now.
            TimeSpan elapsed = DateTime.Now - _timestamp;
            float percentOf24 = (float)elapsed.TotalSeconds / 86400.0f;
            if (percentOf24 > 1f) {
                percentOf24 = 1f;
            }
            _dec(ref _happiness, HAPPINESS_REDUCTION_24_HOURS * percentOf24);
            _dec(ref _hungriness, HUNGRINESS_REDUCTION_24_HOURS * percentOf24);
            _dec(ref _cleanliness, CLEANLINESS_REDUCTION_24_HOURS * percentOf24);
            _dec(ref _sleepiness, SLEEPINESS_REDUCTION_24_HOURS * percentOf24);

            _timestamp = DateTime.Now;
        }

        public void tickle() {
            _inc(ref _happiness, 0.1f);
            // CLEANLINESS_DEFAULT serves here only as an amount: sleepiness rises by 0.2.
            _inc(ref _sleepiness, CLEANLINESS_DEFAULT);
        }

        public void clean() {
            // HUNGRINESS_DEFAULT serves here only as an amount: cleanliness rises by 0.25.
            _inc(ref _cleanliness, HUNGRINESS_DEFAULT);
        }

        public void consume() {
            _inc(ref _happiness, 0.15f);
            _inc(ref _sleepiness, CLEANLINESS_DEFAULT);
        }

        public void dance() {
            _inc(ref _happiness, 0.05f);
            _dec(ref _cleanliness, 0.01f);
            _inc(ref _sleepiness, 0.01f);
        }

        public void activate() {
            _inc(ref _happiness, 0.05f);
        }

        public void wear() {
            _inc(ref _happiness, 0.1f);
        }

        public void pinata() {
            _inc(ref _happiness, 0.9f);
        }

        public void digging() {
            _inc(ref _happiness, 0.9f);
            _dec(ref _sleepiness, 0.05f);
        }

        public void tend() {
            _inc(ref _happiness, 0.2f);
        }

        public void swing() {
            _inc(ref _happiness, 0.2f);
        }

        /// <summary>
        /// Server values are integer percentages, so 40 becomes 0.4; they are stored without
        /// clamping and the login timestamp is left as is.
        /// </summary>
        public void update(JSONNode data) {
            _cleanliness = data[_.CLEANLINESS].AsInt / 100f;
            _happiness = data[_.HAPPINESS].AsInt / 100f;
            _hungriness = data[_.HUNGRINESS].AsInt / 100f;
            _sleepiness = data[_.SLEEPINESS].AsInt / 100f;
        }

        /// <summary>
        /// Applies consume's happiness and sleepiness gains, then adds the nutrition to hungriness,
        /// each clamped at 1.
        /// </summary>
        public void eat(float nutrition) {
            consume();
            _inc(ref _hungriness, nutrition);
        }

        public string mood {
            // Checks run in order and the first match wins, with HUNGRINESS_DEFAULT (0.25) as the
            // shared low threshold. Example: happiness 0.95, sleepiness 0.95, hungriness and
            // cleanliness 0.5 pass every earlier test and return EXCITED, never reaching
            // ENERGETIC; happiness 0.5 with all others at 0.5 falls through to CONTENT.
            get {
                if (_happiness < HUNGRINESS_DEFAULT && _hungriness < HUNGRINESS_DEFAULT) {
                    return Utils.Moods.MISERABLE;
                }
                if (_cleanliness < HUNGRINESS_DEFAULT) {
                    return Utils.Moods.STINKY;
                }
                if (_hungriness < 0.36f && _hungriness >= 0.20f) {
                    return Utils.Moods.HUNGRY;
                }
                if (_hungriness < 0.20f) {
                    return Utils.Moods.STARVING;
                }
                if (_happiness < HUNGRINESS_DEFAULT && _sleepiness >= HUNGRINESS_DEFAULT) {
                    return Utils.Moods.BORED;
                }
                if (_happiness >= 0.9f && _sleepiness >= 0.7f) {
                    return Utils.Moods.EXCITED;
                }
                if (_happiness >= 0.7f && _sleepiness >= 0.9f) {
                    return Utils.Moods.ENERGETIC;
                }
                if (_happiness < HUNGRINESS_DEFAULT && _sleepiness < HUNGRINESS_DEFAULT) {
                    return Utils.Moods.SAD;
                }
                if (_sleepiness < HUNGRINESS_DEFAULT) {
                    return Utils.Moods.SLEEPY;
                }
                if (_happiness >= HUNGRINESS_DEFAULT && _happiness < 0.6f && _hungriness >= HUNGRINESS_DEFAULT && _sleepiness >= HUNGRINESS_DEFAULT && _cleanliness >= HUNGRINESS_DEFAULT) {
                    return Utils.Moods.CONTENT;
                }
                if (_happiness >= 0.6f) {
                    return Utils.Moods.HAPPY;
                }
                return string.Empty;
            }
        }

        public Expression expression {
            get {
                // Only these moods map to non-sad faces; every other value, including MISERABLE,
                // STINKY, HUNGRY, STARVING, SAD and the empty string, gives Sad.
                var currentMood = mood;
                if (currentMood == Utils.Moods.CONTENT || currentMood == Utils.Moods.HAPPY) {
                    return Expression.Happy;
                }
                else if (currentMood == Utils.Moods.ENERGETIC || currentMood == Utils.Moods.EXCITED) {
                    return Expression.Excited;
                }
                else if (currentMood == Utils.Moods.BORED || currentMood == Utils.Moods.SLEEPY) {
                    return Expression.Neutral;
                }
                else if (currentMood == Utils.Moods.ASLEEP) {
                    return Expression.Asleep;
                } else {
                    return Expression.Sad;
                }
            }
        }

        public float happiness { get { return _happiness; } }

        public float hungriness { get { return _hungriness; } }

        public float cleanliness { get { return _cleanliness; } }

        public float sleepiness { get { return _sleepiness; } }

        private void _inc(ref float emotion, float value) {
            _set(ref emotion, emotion + value);
        }

        private void _dec(ref float emotion, float value) {
            _set(ref emotion, emotion - value);
        }

        /// <summary>
        /// Clamps every write to 0..1, so _inc and _dec saturate at the bounds; login and all
        /// action methods go through here.
        /// </summary>
        private void _set(ref float emotion, float value) {
            if (value < 0f) {
                value = 0f;
            }
            if (value > 1f) {
                value = 1f;
            }
            emotion = value;
        }
    }
}
