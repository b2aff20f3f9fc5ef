/// <summary>
/// Declares the enums for game state, doll simulation state, score type, shop type and mission
/// type; the shop code switches on SHOP_TYPE, and the part scoring tags points with SCORE_TYPE.
/// </summary>
public enum GAMESTATE
{
    JUST_LOADED,

    PREGAME_READY,

    PREGAME_PROPS,

    SIMULATING,

    POSTGAME,

    PAUSE,
}

public enum DOLL_SIMULATE_STATE
{
    ON_VEHICLE,
    GROUND_DEFEND,

    FLY_UP,
    FLY_DOWN,
    RELAX
}

public enum SCORE_TYPE
{
    DAMAGE,
    AIR,
    FLIP,
    BONEBREAK,
    VEHICLE,
    DISMEMBER
}

public enum SHOP_TYPE
{
    DOLL,
    VEHICLE,
    KIT,
    PROP,
    LEVEL,
    COIN
}

public enum MissionType
{
    Score,
    ScoreWithVehicle
}
