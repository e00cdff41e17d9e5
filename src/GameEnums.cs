/// <summary>
/// Shared enumerations for game state, AI and player train states, track items, signals, alerts,
/// menus, weather and several plugin result codes. Members without explicit values count up from 0
/// in declaration order. Reordering or inserting members therefore changes the integers of those
/// after them, which matters wherever the values are stored or compared as numbers.
/// </summary>
public enum AIState
{
    run,
    slow,
    maintain,
    stop,
    approchingTrackchanger,
    inTrackchanger
}

public enum AdroidActivityResultCodes
{
    /// <summary>
    /// The values match Android's Activity result codes, where success is -1 and cancel is 0.
    /// </summary>
    RESULT_CANCELED = 0,
    RESULT_FIRST_USER = 1,
    RESULT_OK = -1
}

public enum AlertType
{
    upcoming_signal,
    upcoming_trackchange,
    speedlimit,
    trainspeed,
    next_station,
    upcoming_speedlimit_dist,
    acceleration,
    upcoming_speedlimit_number,
    message
}

public enum CheckResult
{
    not_downloaded,
    downloaded,
    update_available
}

public enum Direction
{
    backward,
    forward
}

public enum DoorState
{
    open,
    close
}

public enum GADBannerSize
{
    /// <summary>
    /// Numbering starts at 1, so a default-initialised GADBannerSize (0) matches no member.
    /// </summary>
    BANNER = 1,
    SMART_BANNER = 2,
    FULL_BANNER = 3,
    LEADERBOARD = 4,
    MEDIUM_RECTANGLE = 5
}

public enum GADInAppResolution
{
    RESOLUTION_SUCCESS,
    RESOLUTION_FAILURE,
    RESOLUTION_INVALID_PRODUCT,
    RESOLUTION_CANCELLED
}

public enum GameState
{
    playing,
    gameover,
    neutral
}

public enum InstagramPostResult
{
    RESULT_OK,
    NO_APPLICATION_INSTALLED,
    USER_CANCELLED,
    SYSTEM_VERSION_ERROR,
    INTERNAL_EXCEPTION
}

public enum MenuType
{
    mainMenu,
    EngineSelectionMenu,
    CompartmentSelectionMenu,
    quickmode,
    optionsMenu,
    e,
    f,
    g,
    h,
    /// <summary>
    /// Counting from mainMenu at 0, LoadingScreen is 9.
    /// </summary>
    LoadingScreen
}

public enum PathFinderState
{
    no_path,
    running,
    subscription_stop,
    train_stop,
    track_change_stop
}

public enum PlatFormPosition
{
    right,
    left,
    both
}

public enum PlayerPathStatus
{
    no_path,
    in_path,
    signal_missed,
    station_missed
}

public enum PlayerState
{
    running,
    stopping
}

public enum RefreshState
{
    needs_refresh,
    recently_refreshed,
    not_refreshed
}

public enum RenderCamView
{
    aerial,
    cabin
}

public enum SA_EaseType
{
    easeInQuad,
    easeOutQuad,
    easeInOutQuad,
    easeInCubic,
    easeOutCubic,
    easeInOutCubic,
    easeInQuart,
    easeOutQuart,
    easeInOutQuart,
    easeInQuint,
    easeOutQuint,
    easeInOutQuint,
    easeInSine,
    easeOutSine,
    easeInOutSine,
    easeInExpo,
    easeOutExpo,
    easeInOutExpo,
    easeInCirc,
    easeOutCirc,
    easeInOutCirc,
    linear,
    spring,
    easeInBounce,
    easeOutBounce,
    easeInOutBounce,
    easeInBack,
    easeOutBack,
    easeInOutBack,
    easeInElastic,
    easeOutElastic,
    easeInOutElastic,
    punch
}

public enum SA_EditorNotificationType
{
    Message,
    Achievement,
    Leaderboards,
    Error
}

public enum ScreenPosition
{
    UpperLeft,
    UpperMiddle,
    UpperRight,
    Left,
    Middle,
    Right,
    LowerLeft,
    LowerMiddle,
    LowerRight
}

public enum SignalAssign
{
    NoSignalAssigned,
    SignalAssigned,
    NextSignalFound
}

public enum SignalState
{
    Red,
    Yellow,
    Green
}

public enum SplinePathCloneBuilderMode
{
    CloneIndividual,
    CloneGroup
}

public enum TimeofDay
{
    day,
    evening,
    night
}

public enum TrackItemType
{
    trackchange,
    speedlimit,
    station,
    Signal,
    Train,
    Compartment
}

public enum WaterQuality
{
    /// <summary>
    /// The explicit values 0 to 2 keep the levels ordered, so they can be compared as integers.
    /// </summary>
    Low = 0,
    Medium = 1,
    High = 2
}

public enum Weather
{
    clear,
    overcast,
    rain,
    storm,
    fog,
    snow
}
