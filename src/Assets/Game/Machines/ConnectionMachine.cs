/*
 * Animates a connecting label every 700 ms by putting one to four dots on both sides of the
 * translated text; SetAsConnected hides the label.
 */
namespace Assets.Game.Machines
{
using Assets.Game.Machines.Base;
using Assets.Game.Tools;
using TMPro;
using UnityEngine;
public class ConnectionMachine : MachineBase
{
    private int _dotCount;
    private TextMeshProUGUI _dotText;

    public ConnectionMachine(TextMeshProUGUI dotText) : base(700)
    {
        this._dotText = dotText;
        this._dotCount = 0;
    }

    protected override void OnUpdate()
    {
        // The label is re-enabled on each step, so a call after SetAsConnected shows it again.
        if (!this._dotText.enabled)
        {
            this._dotText.enabled = true;
        }

        // _dotCount cycles 0 to 3; for example, count 2 gives three dots on each side.
        var dots = new string('.', this._dotCount + 1);
        this._dotText.text = dots + TranslateHelper.GetTextValue("Menu_Conn") + dots;
        this._dotCount++;
        if (this._dotCount > 3)
        {
            this._dotCount = 0;
        }
    }

    public void SetAsConnected()
    {
        this._dotText.enabled = false;
    }
}
}
