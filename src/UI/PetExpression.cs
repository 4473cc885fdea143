/*
 * Drives a pet's face: eye and mouth sprites from the current expression, a dirt overlay, and
 * random blinking. Each frame Update pushes either an override or the user's pet expression into
 * the expression property. That property maps the expression to eye and mouth layers and reloads
 * sprites from the current sheet through _updateSprites. Only the mouth renderer is refreshed
 * there. Eye renderers are set only by _openEyes and _closeEyes, so new eye sprites appear at the
 * next blink or open change. Toggling open stops all coroutines and restarts or halts the blinker.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using Model;
using Utils.Sprites;

namespace UI {
    public class PetExpression : MonoBehaviour {

        public GameObject leftEye;
        public GameObject rightEye;
        public GameObject mouth;
        public GameObject dirt;

        public bool overrideMouth;
        /// <summary>
        /// A float so it can be edited or animated in the Inspector. It is cast to the enum in
        /// Update, which truncates, so 2.7 gives the member with value 2.
        /// </summary>
        public float overrideExpression;
        public bool overrideBlink;
        public bool alwaysHappy;
        public bool alwaysClean;

        public float minTimeBetweenBlinks = 2.0f;
        public float maxTimeBetweenBlinks = 5.0f;
        public float blinkTime = 0.1f;

        /// <summary>
        /// _lastOpen starts false while open starts true, so the first Update opens the eyes and
        /// starts Blinker.
        /// </summary>
        public bool open = true;

        private bool _lastBlinking;
        private bool _lastOpen;
        private PetView _petView;

        private Sprite _openLeft;
        private Sprite _openRight;
        private Sprite _closedLeft;
        private Sprite _closedRight;
        private Sprite _mouth;

        private Sheet _sheet;
        private Model.Expression _expression;
        private Utils.Sprites.Layer _eyesLayer = Utils.Sprites.Layer.Happy;
        private Utils.Sprites.Layer _mouthLayer = Utils.Sprites.Layer.Happy;

        public Sheet sheet {
            get {
                return _sheet;
            }
            set {
                _sheet = value;
                _updateSprites();
            }
        }

        public Model.Expression expression {
            get {
                return _expression;
            }
            set {
                // With alwaysHappy set, every change is ignored and the layers stay at their Happy
                // defaults. Repeating the same value is skipped, so sprites are not reloaded every
                // frame.
                if (!alwaysHappy && value != _expression) {
                    _expression = value;

                    if (_expression == Model.Expression.Asleep) {
                        _eyesLayer = Utils.Sprites.Layer.Closed;
                        _mouthLayer = Utils.Sprites.Layer.Neutral;
                    } else {
                        if (_expression == Model.Expression.Sad) {
                            _eyesLayer = Utils.Sprites.Layer.Sad;
                        } else {
                            _eyesLayer = Utils.Sprites.Layer.Happy;
                        }
                        // The mouth layer is looked up by the expression's name. Enum.Parse throws
                        // if Layer has no member spelled the same.
                        _mouthLayer = (Utils.Sprites.Layer)System.Enum.Parse(typeof(Utils.Sprites.Layer), _expression.ToString());
                    }

                    _updateSprites();
                    // Setting sheet alone does not touch this renderer, so the mouth only updates
                    // when the expression changes.
                    mouth.GetComponent<SpriteRenderer>().sprite = _mouth;
                }
            }
        }

        void Start() {
            Model.Pets.Instance.up();

            sheet = User.Instance.pet.spriteSheet;
            _petView = gameObject.GetComponent("PetView") as PetView;
        }

        void Update() {
            if (overrideMouth) {
                expression = (Model.Expression) overrideExpression;
            } else {
                expression = User.Instance.petExpression;
                // Dirt shows only when the view angle is strictly between -1 and 1, the user is
                // dirty, and neither alwaysHappy nor alwaysClean is set. In override mode the dirt
                // object keeps its last state.
                dirt.SetActive(_petView.viewAngle < 1 && _petView.viewAngle > -1 && !alwaysHappy && User.Instance.isDirty && !alwaysClean);
            }

            if (_lastOpen != open) {
                // This also stops a Blinker that is mid-blink, so _openEyes or _closeEyes below
                // sets the final eye state.
                StopAllCoroutines();

                if (open) {
                    _openEyes();
                    StartCoroutine(Blinker());
                } else {
                    _closeEyes();
                }
                
                _lastOpen = open;
            }
        }

        private IEnumerator Blinker() {
            while (true) {
                // While overrideBlink is set, the loop only yields one frame at a time and leaves
                // the eyes as they are.
                if (!overrideBlink) {
                    // With the defaults, each gap is a random float from 2 to 5 seconds, followed
                    // by a 0.1-second close.
                    float waitTime = Random.Range(minTimeBetweenBlinks, maxTimeBetweenBlinks);
                    yield return new WaitForSeconds(waitTime);
                    _closeEyes();
                    yield return new WaitForSeconds(blinkTime);
                    _openEyes();
                }

                yield return null;
            }
        }

        private void _closeEyes() {
            leftEye.GetComponent<SpriteRenderer>().sprite = _closedLeft;
            rightEye.GetComponent<SpriteRenderer>().sprite = _closedRight;
        }

        private void _openEyes() {
            leftEye.GetComponent<SpriteRenderer>().sprite = _openLeft;
            rightEye.GetComponent<SpriteRenderer>().sprite = _openRight;
        }

        private void _updateSprites() {
            _openLeft = SpriteLoader.Instance.getSprite(_sheet, "front", "eye", _eyesLayer, null, Side.Left);
            _openRight = SpriteLoader.Instance.getSprite(_sheet, "front", "eye", _eyesLayer, null, Side.Right);
            // Closed eyes always use the Closed layer, whatever the expression.
            _closedLeft = SpriteLoader.Instance.getSprite(_sheet, "front", "eye", Utils.Sprites.Layer.Closed, null, Side.Left);
            _closedRight = SpriteLoader.Instance.getSprite(_sheet, "front", "eye", Utils.Sprites.Layer.Closed, null, Side.Right);
            _mouth = SpriteLoader.Instance.getSprite(_sheet, "front", "mouth", _mouthLayer, null, Side.None);
        }
    }
}
