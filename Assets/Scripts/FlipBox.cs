/*
 * Moves a box to the centre of the screen and picks Black or White at random to decide player one.
 * Once the box has moved back out, it hands the result to GameManager. GameManager's
 * waiting-for-flip flag stays set from Flip until that final move completes, and grabbing is
 * blocked for that whole time.
 */
using DG.Tweening;
using UnityEngine;

public class FlipBox : MonoBehaviour
{
    public Animator flipBoxAnimator;

    private string kOpenWhite = "OpenWhite";
    private string kOpenBlack = "OpenBlack";

    public float tweenTime;
    public Ease tweenIn;
    public Ease tweenOut;

    public Vector3 hiddenPosition;
    private Creature.CreatureSide lastFlip;

    public void Flip()
    {
        GameManager.SetIsWaitingForFlip(true);

        transform.DOMove(Vector2.zero, tweenTime).SetEase(tweenIn).OnComplete(() => DecideWinner());
    }

    public void DecideWinner()
    {
        Creature.CreatureSide decidedSide = Creature.CreatureSide.Black;
        // The integer Range excludes its maximum, so the outcome is 0 (Black) or 1 (White), each
        // with equal odds.
        int outcome = Random.Range(0, 2);

        if (outcome == 0)
        {
            decidedSide = Creature.CreatureSide.Black;
            flipBoxAnimator.SetTrigger(kOpenBlack);
        }
        else if (outcome == 1)
        {
            decidedSide = Creature.CreatureSide.White;
            flipBoxAnimator.SetTrigger(kOpenWhite);
        }

        lastFlip = decidedSide;
    }

    /// <summary>
    /// The stored result is reported only after the box reaches hiddenPosition, so DecideWinner
    /// must have run before this is called.
    /// </summary>
    public void PlayedCloseAnimation()
    {
        transform.DOMove(hiddenPosition, tweenTime).SetEase(tweenOut).OnComplete(() => {
            GameManager.SetPlayerOne(lastFlip);
            GameManager.SetIsWaitingForFlip(false);
        });
    }
}
