/*
 * Holds a set of UniRx ReactiveProperty flags, plus one integer, that other code reads, sets and
 * subscribes to; the class has no logic of its own. Subscribers get the current value when they
 * subscribe and again whenever a different value is assigned. HasComment starts true, and every
 * other flag starts at its type's default of false or 0.
 */
using UnityEngine;
using UniRx;

public class UI
{
    /// <summary>
    /// The only property given an explicit initial value, so it reads true before anything writes
    /// to it.
    /// </summary>
    public ReactiveProperty<bool> HasComment = new ReactiveProperty<bool>(true);
    /// <summary>
    /// The parameterless constructor leaves the value at false.
    /// </summary>
    public ReactiveProperty<bool> HasExplanationDone = new ReactiveProperty<bool>();

    /// <summary>
    /// The During* flags are independent properties, and nothing here stops several of them being
    /// true at once.
    /// </summary>
    public ReactiveProperty<bool> DoingChapter = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringPassCode = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringScrew = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringToiletBowl = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringToiletVase = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringCharaCode = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringSafe = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringPeepPhone = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringItemTouch = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringPicTouch = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> IsShowWindowMessage = new ReactiveProperty<bool>();

    /// <summary>
    /// An int defaulting to 0; this class gives no meaning to any of its values.
    /// </summary>
    public ReactiveProperty<int> DebugModeType = new ReactiveProperty<int>();

    /// <summary>
    /// Like the others, assigning the value it already holds raises no notification.
    /// </summary>
    public ReactiveProperty<bool> HasItem = new ReactiveProperty<bool>();

    public ReactiveProperty<bool> CanTouchTopBar = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> HasRoomTitle = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> HasLog = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> HasSettings = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> HasProhibit = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> HasAdImage = new ReactiveProperty<bool>();

    /// <summary>
    /// Also false at construction, so code that subscribes early first sees false.
    /// </summary>
    public ReactiveProperty<bool> DuringSearch = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringSelection = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringAdTvScreen = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringSelectDoubt = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringBadEnding = new ReactiveProperty<bool>();
    public ReactiveProperty<bool> DuringDoubtItemUse = new ReactiveProperty<bool>();
}
