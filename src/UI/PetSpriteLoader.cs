/*
 * Assigns a sprite to each body-part renderer of a pet figure from the pet's sprite sheet, using
 * spriteView as the view, and applies one shared alpha to all of them. Awake caches the renderers,
 * brings up the API and Pets singletons, then assigns the user's current pet. Setting pet reloads
 * every part, with eyes and mouth on the Happy layer, and reapplies the stored alpha. Setting
 * alpha reapplies it to every cached renderer.
 */
using UnityEngine;
using Model;
using Utils.Sprites;

namespace UI {
    public class PetSpriteLoader : MonoBehaviour {
        public GameObject head;
        public GameObject leftEye;
        public GameObject rightEye;
        public GameObject mouth;

        public GameObject body;

        public GameObject leftUpperArm;
        public GameObject leftLowerArm;
        public GameObject rightUpperArm;
        public GameObject rightLowerArm;
        public GameObject leftHand;
        public GameObject rightHand;

        public GameObject legs;

        public GameObject leftUpperLeg;
        public GameObject leftLowerLeg;
        public GameObject rightUpperLeg;
        public GameObject rightLowerLeg;
        public GameObject leftFoot;
        public GameObject rightFoot;

        public GameObject tail;

        public GameObject shadow;

        /// <summary>
        /// Passed as the view argument to SpriteLoader for every part of this figure.
        /// </summary>
        public string spriteView;

        private SpriteRenderer _head;
        private SpriteRenderer _leftEye;
        private SpriteRenderer _rightEye;
        private SpriteRenderer _mouth;

        private SpriteRenderer _body;

        private SpriteRenderer _leftUpperArm;
        private SpriteRenderer _leftLowerArm;
        private SpriteRenderer _rightUpperArm;
        private SpriteRenderer _rightLowerArm;
        private SpriteRenderer _leftHand;
        private SpriteRenderer _rightHand;

        private SpriteRenderer _leftUpperLeg;
        private SpriteRenderer _leftLowerLeg;
        private SpriteRenderer _rightUpperLeg;
        private SpriteRenderer _rightLowerLeg;
        private SpriteRenderer _leftFoot;
        private SpriteRenderer _rightFoot;

        private SpriteRenderer _tail;

        private SpriteRenderer _shadow;

        private Pet _pet;

        /// <summary>
        /// This starts at 0, so the sprites assigned in Awake are fully transparent until alpha is
        /// set.
        /// </summary>
        private float _alpha;

        void Awake() {
            _head = head.GetComponent<SpriteRenderer>();
            _leftEye = leftEye.GetComponent<SpriteRenderer>();
            _rightEye = rightEye.GetComponent<SpriteRenderer>();
            _mouth = mouth.GetComponent<SpriteRenderer>();

            _body = body.GetComponent<SpriteRenderer>();

            _leftUpperArm = leftUpperArm.GetComponent<SpriteRenderer>();
            _leftLowerArm = leftLowerArm.GetComponent<SpriteRenderer>();
            _rightUpperArm = rightUpperArm.GetComponent<SpriteRenderer>();
            _rightLowerArm = rightLowerArm.GetComponent<SpriteRenderer>();
            _leftHand = leftHand.GetComponent<SpriteRenderer>();
            _rightHand = rightHand.GetComponent<SpriteRenderer>();

            _leftUpperLeg = leftUpperLeg.GetComponent<SpriteRenderer>();
            _leftLowerLeg = leftLowerLeg.GetComponent<SpriteRenderer>();
            _rightUpperLeg = rightUpperLeg.GetComponent<SpriteRenderer>();
            _rightLowerLeg = rightLowerLeg.GetComponent<SpriteRenderer>();
            _leftFoot = leftFoot.GetComponent<SpriteRenderer>();
            _rightFoot = rightFoot.GetComponent<SpriteRenderer>();

            _tail = tail.GetComponent<SpriteRenderer>();

            _shadow = shadow.GetComponent<SpriteRenderer>();

            // The singletons are brought up before the user's pet and its sheet are read on the
            // next lines.
            Network.API.Instance.up();

            Model.Pets.Instance.up();
            // The property is used rather than the field, so sprites and alpha are applied at
            // once.
            pet = Model.User.Instance.pet;
        }

        public Pet pet {
            get {
                return _pet;
            }
            set {
                // Before Awake has cached the renderers, the assignment is dropped entirely and
                // _pet is not stored either.
                if (_head != null) {
                    _pet = value;
                    _head.sprite = _getSprite("head");
                    // Eyes and mouth use the Happy layer, and the eyes need a side, so they pass
                    // both arguments.
                    _leftEye.sprite = _getSprite("eye", Side.Left, Utils.Sprites.Layer.Happy);
                    _rightEye.sprite = _getSprite("eye", Side.Right, Utils.Sprites.Layer.Happy);
                    _mouth.sprite = _getSprite("mouth", Side.None, Utils.Sprites.Layer.Happy);

                    _body.sprite = _getSprite("body");

                    _leftUpperArm.sprite = _getSprite("upperarm", Side.Left);
                    _leftLowerArm.sprite = _getSprite("lowerarm", Side.Left);
                    _rightUpperArm.sprite = _getSprite("upperarm", Side.Right);
                    _rightLowerArm.sprite = _getSprite("lowerarm", Side.Right);
                    _leftHand.sprite = _getSprite("hand", Side.Left);
                    _rightHand.sprite = _getSprite("hand", Side.Right);

                    _leftUpperLeg.sprite = _getSprite("upperleg", Side.Left);
                    _leftLowerLeg.sprite = _getSprite("lowerleg", Side.Left);
                    _rightUpperLeg.sprite = _getSprite("upperleg", Side.Right);
                    _rightLowerLeg.sprite = _getSprite("lowerleg", Side.Right);
                    _leftFoot.sprite = _getSprite("foot", Side.Left);
                    _rightFoot.sprite = _getSprite("foot", Side.Right);

                    _tail.sprite = _getSprite("tail");

                    _shadow.sprite = _getSprite("shadow");

                    // A new pet keeps the figure's current transparency, because alpha is
                    // reapplied after the sprites change.
                    _updateAlpha();
                }
            }
        }

        public float alpha {
            get {
                return _alpha;
            }
            set {
                _alpha = value;
                _updateAlpha();
            }
        }

        /// <summary>
        /// Side.None and Layer.NA are the defaults for parts that have no side or expression layer,
        /// such as head, body, tail and shadow.
        /// </summary>
        private Sprite _getSprite(string part, Side side = Side.None, Utils.Sprites.Layer layer = Utils.Sprites.Layer.NA) {
            // With a null pet, every part gets a null sprite, which clears each renderer.
            if (_pet == null) {
                return null;
            }
            // The fourth argument is always null in these calls.
            return SpriteLoader.Instance.getSprite(_pet.spriteSheet, spriteView, part, layer, null, side);
        }

        private void _updateAlpha() {
            _setAlpha(_head);
            _setAlpha(_leftEye);
            _setAlpha(_rightEye);
            _setAlpha(_mouth);

            _setAlpha(_body);

            _setAlpha(_leftUpperArm);
            _setAlpha(_leftLowerArm);
            _setAlpha(_rightUpperArm);
            _setAlpha(_rightLowerArm);
            _setAlpha(_leftHand);
            _setAlpha(_rightHand);

            _setAlpha(_leftUpperLeg);
            _setAlpha(_leftLowerLeg);
            _setAlpha(_rightUpperLeg);
            _setAlpha(_rightLowerLeg);
            _setAlpha(_leftFoot);
            _setAlpha(_rightFoot);

            _setAlpha(_tail);

            _setAlpha(_shadow);
        }

        /// <summary>
        /// Color is a struct, so it is copied, changed and written back. Changing renderer.color.a
        /// directly would not compile.
        /// </summary>
        private void _setAlpha(SpriteRenderer renderer) {
            // This skips renderers that were never cached, such as when alpha is set before Awake.
            if (renderer != null) {
                Color color = renderer.color;
                color.a = _alpha;
                renderer.color = color;
            }
        }
    }
}
