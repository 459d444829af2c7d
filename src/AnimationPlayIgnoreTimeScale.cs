/*
 * A coroutine extension that plays an Animation clip and then calls onComplete. With
 * ignoreTimeScale, it drives the clip by hand from real time, setting normalizedTime and sampling
 * every frame, so the clip advances even when Time.timeScale is zero. Otherwise it plays the clip
 * normally and waits while the clip is playing. Nothing runs until the returned enumerator is
 * iterated, for example by StartCoroutine.
 */
using System.Collections;
using UnityEngine;

public static class AnimationPlayIgnoreTimeScale
{
    public static IEnumerator Play(this Animation animation, string clipName, bool ignoreTimeScale, System.Action onComplete)
    {
        if (ignoreTimeScale)
        {
            AnimationState _currState = animation[clipName];
            bool isPlaying = true;

            float _progressTime = 0F;
            float _timeAtLastFrame = 0F;
            float _timeAtCurrentFrame = 0F;
            bool _inReversePlaying = false;
            float _deltaTime = 0F;

            animation.Play(clipName);

            _timeAtLastFrame = Time.realtimeSinceStartup;
            while (isPlaying)
            {
                _timeAtCurrentFrame = Time.realtimeSinceStartup;
                _deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
                _timeAtLastFrame = _timeAtCurrentFrame;

                _progressTime += _deltaTime;
				// Progress maps to a 0..1 position, reversed during the backward pass of PingPong;
				// for example, 0.5 s into a 2 s clip gives 0.25 forward or 0.75 reversed.
				_currState.normalizedTime = (!_inReversePlaying ? _progressTime / _currState.length : 1.0f - _progressTime / _currState.length);
                animation.Sample();

                // Loop and PingPong restart progress, and PingPong also flips direction.
                // ClampForever leaves isPlaying true, so sampling continues frame after frame.
                // Default and every other mode end the loop.
                if (_progressTime >= _currState.length)
                {
                    switch (_currState.wrapMode)
                    {
                        case WrapMode.Loop:
                            _progressTime = 0.0f;
                            break;
                        case WrapMode.PingPong:
                            _progressTime = 0.0f;
                            _inReversePlaying = !_inReversePlaying;
                            break;
                        case WrapMode.ClampForever:
                            break;
                        case WrapMode.Default:
							isPlaying = false;
                            break;
						default:
                            isPlaying = false;
							break;
                    }
                }

                yield return new WaitForEndOfFrame();
            }
            // One more frame passes before onComplete is invoked.
            yield return null;

            if(onComplete != null)
            {
                onComplete();
            }
        }
        else
        {
            // Without ignoreTimeScale the clip plays on scaled time, and onComplete follows its end.
            animation.Play(clipName);
            while (animation.IsPlaying(clipName))
            {
                yield return null;
            }
            if(onComplete != null)
            {
                onComplete();
            }
        }
    }
}
