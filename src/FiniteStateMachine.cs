/*
 * Moves between states only along transitions registered with AddTransition; Advance with no path
 * from the current state is ignored, and a path's callback runs after the state has changed.
 */
using System.Collections.Generic;

public class FiniteStateMachine<T> {

    T currentState;
    Dictionary<T, Dictionary<T, Callback>> transitions = new Dictionary<T, Dictionary<T, Callback>>();

    public void AddTransition(T from, T to, Callback callback) {
        if (!transitions.ContainsKey(from)) {
            transitions.Add(from, new Dictionary<T, Callback>());
        }
        // Adding the same pair again replaces its callback.
        transitions[from][to] = callback;
    }

    public void Initialise(T state) {
        currentState = state;
    }

    public void Advance(T to) {
        if (!transitions.ContainsKey(currentState) || !transitions[currentState].ContainsKey(to)) {
            return;
        }
        Callback callback = transitions[currentState][to];
        currentState = to;
        if (callback != null) {
            callback();
        }
    }

    public T GetState() {
        return currentState;
    }
}
