/*
 * Holds a local notification's id, title, message and fire time. SerializedString joins the fields
 * with "|||" and Base64-encodes the UTF-8 bytes. The string constructor splits its input directly,
 * so it takes the decoded joined text, not the Base64 form.
 */
using System;
using System.Text;

public class LocalNotificationTemplate
{
    private const string DATA_SPLITTER = "|||";

    public LocalNotificationTemplate(string data)
    {
        // Fields are read by position 0 to 3, so a title or message containing "|||" would shift
        // them; the fire date travels as DateTime ticks.
        string[] splitted = data.Split(new string[] { DATA_SPLITTER }, StringSplitOptions.None);
        _id = System.Convert.ToInt32(splitted[0]);
        _title = splitted[1];
        _message = splitted[2];
        _fireDate = new DateTime(System.Convert.ToInt64(splitted[3]));
    }

    public LocalNotificationTemplate(int nId, string ttl, string msg, DateTime date)
    {
        _id = nId;
        _title = ttl;
        _message = msg;
        _fireDate = date;
    }

    #region Public Fields & Properties
    public DateTime fireDate
    {
        get
        {
            return _fireDate;
        }
    }
    private DateTime _fireDate;

    public int id
    {
        get
        {
            return _id;
        }
    }
    private int _id;

    public bool IsFired
    {
        get
        {
            // Compares against local current time, so this turns true as soon as now passes
            // fireDate.
            return System.DateTime.Now.Ticks > fireDate.Ticks;
        }
    }

    public string message
    {
        get
        {
            return _message;
        }
    }
    private string _message;

    public string SerializedString
    {
        get
        {
            string[] outStr = new string[] {
				id.ToString(),
				DATA_SPLITTER,
				title,
				DATA_SPLITTER,
				message,
				DATA_SPLITTER,
				fireDate.Ticks.ToString()
			};

            return System.Convert.ToBase64String(Encoding.UTF8.GetBytes(string.Concat(outStr)));
        }
    }

    public string title
    {
        get
        {
            return _title;
        }
    }
    private string _title;
    #endregion
}
