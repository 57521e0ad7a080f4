using UnityEngine;
using Xunit;

public class StartTests
{
    [Fact]
    public void ModalContextEasesTimeToZeroAndBack()
    {
        Play.Load();
        GameManager.Context = GameManager.GameContext.MODAL_DIALOG;
        Engine.Frames(10);
        Assert.InRange(Time.timeScale, 0.5f, 0.7f);
        Engine.Frames(15);
        Assert.Equal(0f, Time.timeScale);
        float paused = GameManager.GameTime;
        Engine.Frames(10);
        Assert.Equal(paused, GameManager.GameTime);

        GameManager.Context = GameManager.GameContext.IN_GAME;
        Engine.Frames(30);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(GameManager.GameTime > paused);
    }
}
