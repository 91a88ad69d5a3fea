 /*
  * Keeps a second Text, frontText, in step with this one: each SetText and SetFontSize call writes
  * the same value to both.
  */
 namespace Telretor.Application.Entities
{
    using Telretor.Entities;

    public class ShadowText : Text
    {
        public Text frontText;

        public override void SetText(string text)
        {
            base.SetText(text);
            frontText.SetText(text);
        }

        public void SetFontSize(int size)
        {
            GetComponent<UnityEngine.UI.Text>().fontSize = size;
            frontText.GetComponent<UnityEngine.UI.Text>().fontSize = size;
        }
    }
}
