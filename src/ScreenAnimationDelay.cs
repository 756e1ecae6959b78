using System.Collections;
using UnityEngine;

/// <summary>
/// Animation for animating newly activated games objects with the correct delay between them.
/// </summary>
public class ScreenAnimationDelay : MonoBehaviour
{
    /// <summary>
    /// The Deactivate menu elements while waiting for the next action.
    /// </summary>
    public bool deactivateInBetween = false;
    
    /// <summary>
    /// The animation delay for Transition on.
    /// </summary>
    public float delayTransitionOn = 1f;
    
    /// <summary>
    /// The animation delay for Transition off.
    /// </summary>
    public float delayTransitionOff = 1f;
    
    /// <summary>
    /// Play an animation for Transition on or Off with the specified delay time.
    /// Will make sure that game objects are correctly sampled to their start state and inactivated until the specified delay has passed
    /// </summary>
    /// <param name="_transitionOn">
    /// A <see cref="System.Boolean"/> indicating wether the Transition on or Off is played.
    /// </param>
    /// <returns>
    /// A <see cref="IEnumerator"/> used for playing the effect.
    /// </returns>
    public IEnumerator PlayAnimationDelayed(bool _transitionOn)
    {
        // Defaults to transition off, and the transition-on name and delay are used only when
        // _transitionOn is set.
        string nameToPlay = ScreenBase.TRANSITION_OFF_NAME;
        float delay2Pass = delayTransitionOff;

        if (_transitionOn)
        {
            nameToPlay = ScreenBase.TRANSITION_ON_NAME;
            delay2Pass = delayTransitionOn;            
        }

        // Returns the inner iterator unstarted. The caller must run it as a coroutine for anything
        // to happen.
        return PlayAnimationDelayed(nameToPlay, delay2Pass);
    }

    /// <summary>
    /// Plays the animation with the specified delay in seconds
    /// </summary>
    /// <param name='animationName'>
    /// Animation name to Play
    /// </param>
    /// <param name='animationDelay'>
    /// Delay in seconds
    /// </param>
    public IEnumerator PlayAnimationDelayed(string animationName, float animationDelay)        
    {
        // If the object has no clip with this name, nothing is sampled or played.
        if(animation[animationName])
        {
            // Force correct time in overall animation 
            animation[animationName].time = 0.1f;       // Small numbler to allow for fly away previous or whatever
            
            // Sampling here will STOP all other animation
            animation[animationName].enabled = true;
            // Full weight at normalized time 0 makes Sample pose the object at the clip's first
            // frame. Disabling the state right after keeps that pose from advancing while it
            // waits.
            animation[animationName].weight = 1f;
            animation[animationName].normalizedTime = 0f;
            animation.Sample();
            animation[animationName].enabled = false;
            // Now the object is in the correct init animation position 
            // So if we play this animation, our object will go as smooth as possible

            if(animationDelay > 0f)
            {
                // Now, wait for click event to run animation: If deactivateInBetween each object will be deactivated recuively
                // signalizing that game is waiting for next event. Otherwise, just all frozen waiting for next event
                if(deactivateInBetween)
                {
                    // The whole hierarchy is hidden during the wait and shown again just before
                    // playing.
                    gameObject.SetActiveRecursively(false);
                }
                yield return new WaitForSeconds(animationDelay);	
                if(deactivateInBetween)
                {
                    gameObject.SetActiveRecursively(true);
                }
            }
            // With a delay of zero or less, the clip plays in the same frame right after sampling.
            animation.Play(animationName);
        }
        yield break;
    }
}
