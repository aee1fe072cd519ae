/*
 * Checks three rules apart from a running scene: timer text built from seconds, the window state
 * machine's transitions and what a missing localization key shows.
 */
using Xunit;

public class RulesTests {

    [Fact]
    public void TimersShowWholeSecondsAndNeverGoBelowZero() {
        // 3725.9 s is 1 h 2 min 5.9 s, so it reads 01:02:05 with the fraction dropped. A negative
        // value reads as all zeros. With the first flag false the hours are left out, and 3725
        // reads 02:05.
        Assert.Equal("01:02:05", Utils.secondsToHMS(3725.9, true, true, true));
        Assert.Equal("00:00:00", Utils.secondsToHMS(-4, true, true, true));
        Assert.Equal("02:05", Utils.secondsToHMS(3725, false, true, true));
    }

    [Fact]
    public void AStateMachineMovesOnlyAlongAddedTransitions() {
        int calls = 0;
        Window.WindowFSM fsm = new Window.WindowFSM();
        fsm.AddTransition(Window.eWinState.WinStateAppear, Window.eWinState.WinStateWork, () => calls++);
        fsm.Initialise(Window.eWinState.WinStateAppear);
        // No transition was added to WinStateDisappear, so the state stays at WinStateAppear and
        // the callback runs only for the added move.
        fsm.Advance(Window.eWinState.WinStateDisappear);
        Assert.Equal(Window.eWinState.WinStateAppear, fsm.GetState());
        fsm.Advance(Window.eWinState.WinStateWork);
        Assert.Equal(Window.eWinState.WinStateWork, fsm.GetState());
        Assert.Equal(1, calls);
    }

    [Fact]
    public void AKeyWithNoTextIsShownAsItIs() {
        Assert.Equal("Shop", Localization.localize("str_shop"));
        Assert.Equal("str_no_such_text", Localization.localize("str_no_such_text"));
    }
}
