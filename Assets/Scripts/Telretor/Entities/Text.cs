/*
 * Wraps a UI Text label whose first-seen text serves as the format template that SetData fills.
 */
namespace Telretor.Entities
{
    public class Text : Node
    {
        private string template;

        private UnityEngine.UI.Text GetLabel()
        {
            var label = GetComponent<UnityEngine.UI.Text>();

            // The template is captured on first access, before any SetText call overwrites the
            // label.
            if (template == null)
            {
                template = label.text;
            }

            return label;
        }

        public virtual void SetText(string text)
        {
            GetLabel().text = text;
        }

        public virtual void SetData(params object[] data)
        {
            GetLabel();

            // A template "{0} pts" with 5 gives "5 pts", and an empty template with 1 and 2 gives
            // "1 2".
            SetText(template == "" ? string.Join(" ", data) : string.Format(template, data));
        }

        public override void SetColor(UnityEngine.Color color)
        {
            GetLabel().color = color;
        }
    }
}
