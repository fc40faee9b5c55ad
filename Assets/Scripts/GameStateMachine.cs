/*
 * Steps the game through its opening. Each frame, Update checks the one GameManager condition for
 * the current state, and when it holds it calls that step's actions and moves on, so at most one
 * step is taken per frame. The order is fixed: intro, then menu hidden with the scene lit, then
 * the coin flip, then hands drawn. Playing has no case, so once the hands are drawn Update does
 * nothing more.
 */
using UnityEngine;

/// <summary>
/// Polls the GameManager's one-shot flags in game order and calls the step each one starts.
/// </summary>
public class GameStateMachine : MonoBehaviour
{
    public GameManager gameManager;

    private enum State
    {
        WaitingForNewGame,
        MainMenu,
        IlluminatingScene,
        FlippingCoin,
        Playing
    }

    private State state = State.WaitingForNewGame;

    private void Update()
    {
        switch (state)
        {
            case State.WaitingForNewGame:
                if (gameManager.IsReadyForNewGame())
                {
                    gameManager.PlayIntro();
                    state = State.MainMenu;
                }
                break;
            case State.MainMenu:
                if (gameManager.CanStartGame())
                {
                    gameManager.HideMainMenu();
                    gameManager.IlluminateScene();
                    state = State.IlluminatingScene;
                }
                break;
            case State.IlluminatingScene:
                if (gameManager.CanFlipBox())
                {
                    gameManager.FlipCoin();
                    state = State.FlippingCoin;
                }
                break;
            case State.FlippingCoin:
                if (gameManager.IsCoinFlipDecided())
                {
                    gameManager.DrawHands();
                    state = State.Playing;
                }
                break;
        }
    }
}
