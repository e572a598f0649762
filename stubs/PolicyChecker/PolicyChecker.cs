// Stand-in for the privacy consent dialog (PolicyChecker): no dialog is drawn; it answers the consent the player has given.
using System;
using UnityEngine;

public static class PolicyChecker
{
    /// <summary>The player's answer; null until given (a test sets it, or calls Answer).</summary>
    public static bool? Consent;

    static Action<bool> _pending;

    /// <summary>Answers at once with the consent given; with none yet, waits for Answer.</summary>
    public static void ShowDialog(bool force, Action<bool> onClose)
    {
        Debug.Log("PolicyChecker: dialog shown" + (Consent.HasValue ? ", consent " + Consent.Value : ", waiting for an answer"));
        if (Consent.HasValue)
        {
            onClose?.Invoke(Consent.Value);
        }
        else
        {
            _pending = onClose;
        }
    }

    /// <summary>The player's tap on the open dialog: keeps the consent and closes it.</summary>
    public static void Answer(bool consent)
    {
        Consent = consent;
        var callback = _pending;
        _pending = null;
        callback?.Invoke(consent);
    }
}
