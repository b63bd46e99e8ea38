using System;
using System.Web.UI;

/// <summary>
/// Shows a message, styled by its type: the type names the label's CSS class.
/// </summary>
public partial class Message : UserControl
{
    public enum MessageType
    {
        Success,
        Error
    }

    public string Text
    {
        get { return lblMessage.Text; }
        set { lblMessage.Text = value; }
    }

    public MessageType Type
    {
        get { return (MessageType)Enum.Parse(typeof(MessageType), lblMessage.CssClass); }
        set { lblMessage.CssClass = value.ToString(); }
    }
}
