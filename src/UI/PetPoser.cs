/*
 * Plays pose animations for the user's pet. Start clears the pet's pose, then checks every 0.2
 * seconds whether it changed. On a change it stops the running pose loop and hides its effect,
 * then starts _play if a pose is set. _play fires the animator trigger named by the pose's
 * animation every 4 seconds. It shows the effect child with that name and hides it before the next
 * trigger.
 */
using UnityEngine;
using System.Collections;
using Model;
using UnityEngine.UI;
using Utils;
using Utils.Sprites;

namespace UI {
    public class PetPoser : MonoBehaviour {
        private const float UPDATE_INTERVAL = 0.2f;
        private const float POSE_TRIGGER_INTERVAL = 4f;

        public GameObject effects;

        private Animator _animator;
        private Coroutine _playRoutine;
        private Transform _poseEffect;

        private IEnumerator Start() {
            Network.API.Instance.up();

            // The pet is read once, so the polling watches this object, while _play re-reads the
            // user's pet on each cycle.
            Pet pet = Model.User.Instance.pet;
            pet.pose = null;

            _animator = gameObject.GetComponent<Animator>();

            while (true) {
                if (pet.poseChanged) {
                    if (_playRoutine != null) {
                        StopCoroutine(_playRoutine);
                        _playRoutine = null;
                    }
                    if (_poseEffect != null) {
                        _poseEffect.gameObject.SetActive(false);
                    }
                    if (pet.pose != null) {
                        _playRoutine = StartCoroutine(_play());
                    }
                }

                yield return new WaitForSeconds(UPDATE_INTERVAL);
            }
        }

        private IEnumerator _play() {
            while (true) {
                Model.Pose pose = Model.User.Instance.pet.pose;
                _poseEffect = null;

                if (_animator != null && pose != null) {
                    // Transform.FindChild matches a direct child by name. A pose without an effect
                    // child still fires the trigger.
                    _poseEffect = effects.transform.FindChild(pose.animation);
                    if (_poseEffect != null) {
                        _poseEffect.gameObject.SetActive(true);
                    }

                    _animator.SetTrigger(pose.animation);
                }

                yield return new WaitForSeconds(POSE_TRIGGER_INTERVAL);

                if (_poseEffect != null) {
                    _poseEffect.gameObject.SetActive(false);
                }
            }

        }

    }
}
