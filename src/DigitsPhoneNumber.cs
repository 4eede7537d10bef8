/*
 * Holds groups of four reactive numbers; PeepPhoneManager subscribes to the DigitsPhoneNumber
 * slots to mirror each entered digit on screen.
 */
using UnityEngine;
using UniRx;

public class PassCode
{
    public ReactiveProperty<int> FirstNumber = new ReactiveProperty<int>();
    public ReactiveProperty<int> SecondNumber = new ReactiveProperty<int>();
    public ReactiveProperty<int> ThirdNumber = new ReactiveProperty<int>();
    public ReactiveProperty<int> FourthNumber = new ReactiveProperty<int>();

}

/// <summary>
/// 写真用の弄る部分。
/// </summary>
public class DigitsPhoneNumber
{
    /// <summary>
    /// PeepPhoneManager stores 10 here to mean an empty slot, and 0 to 9 for an entered digit.
    /// </summary>
    public ReactiveProperty<int> FirstDigit = new ReactiveProperty<int>();
    public ReactiveProperty<int> SecondDigit = new ReactiveProperty<int>();
    public ReactiveProperty<int> ThirdDigit = new ReactiveProperty<int>();
    public ReactiveProperty<int> FourthDigit = new ReactiveProperty<int>();
}
