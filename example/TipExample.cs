/*
 * Exercises TipWnd in two cases. First a tip whose OK callback adds 5 coins is printed before and
 * after OK, and 10 coins become 15. Then an exclusive tip is followed by a second Create whose
 * callback would zero the coins. Pressing OK on the exclusive box and printing the coins checks
 * they are still 15.
 */
using System;
using UnityEngine;

/// <summary>
/// Opens the tip box as the game does, presses OK, then shows that an exclusive box drops a
/// later tip.
/// </summary>
public static class TipExample
{
    static void Print(string when)
    {
        TipWnd tip = TipWnd.g_Self;
        if (tip == null)
        {
            Console.WriteLine("{0}: no tip box open", when);
            return;
        }
        // Newlines are escaped so a multi-line comment prints on one line.
        Console.WriteLine("{0}: comment \"{1}\", button \"{2}\", box height change {3}, button moved by {4}", when,
            tip.m_Comment.text.Replace("\n", "\\n"), tip.m_OkText.text, tip.m_Bg.rectTransform.sizeDelta.y, tip.m_OkButton.rectTransform.anchoredPosition.y);
    }

    public static void Run()
    {
        Console.WriteLine("== tip ==");
        Host.Boot(7000);
        int coins = 10;
        TipWnd.Create("You found a chest.\nIt holds 5 coins.\nPress OK to take them.", () => coins += 5);
        Print("opened");
        TipWnd.g_Self.UI_OK();
        // One 0.02 s frame runs before coins and g_Self are read again.
        Engine.Frame(0.02f);
        Console.WriteLine("after OK: coins {0}", coins);
        Print("after OK");

        TipWnd.Create("Maintenance starts in 5 minutes.");
        TipWnd.g_Self.SetExclusive();
        TipWnd.Create("A second tip behind the exclusive one.", () => coins = 0);
        Print("exclusive box, then a second tip");
        TipWnd.g_Self.UI_OK();
        Engine.Frame(0.02f);
        Console.WriteLine("after OK: coins {0} (the dropped tip's callback never runs)", coins);
    }
}
