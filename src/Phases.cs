/// <summary>
/// Three phase values; GameMenuController keeps the current player's in currentPlayerPhase.
/// </summary>
public enum Phases { PLAN_PHASE_1, FIGHT_PHASE, PLAN_PHASE_2 }
