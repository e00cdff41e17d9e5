/*
 * Round-trips a notification: SerializedString is Base64 of UTF-8 text, which the string
 * constructor parses back into the same id, title, message and fire time. Parallel runs are off
 * for the whole assembly, since host tests share static engine state.
 */
using System;
using System.Text;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DataTests
{
	[Fact]
	public void NotificationSerializedStringParsesBack()
	{
		DateTime fire = new DateTime(2026, 12, 24, 18, 30, 0);
		LocalNotificationTemplate sent = new LocalNotificationTemplate(7, "Train due", "Your train leaves soon", fire);
		string joined = Encoding.UTF8.GetString(Convert.FromBase64String(sent.SerializedString));
		LocalNotificationTemplate read = new LocalNotificationTemplate(joined);
		Assert.Equal(7, read.id);
		Assert.Equal("Train due", read.title);
		Assert.Equal("Your train leaves soon", read.message);
		Assert.Equal(fire, read.fireDate);
	}
}
