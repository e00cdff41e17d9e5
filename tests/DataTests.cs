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

	[Fact]
	public void AssetListSerializesAndDeserializes()
	{
		AssetType[] list = {
			new AssetType { link = "http://127.0.0.1/a", version = 2, changes = "first", label = "Asset 0" },
			new AssetType { link = "http://127.0.0.1/b", version = 5, changes = "second", label = "Asset 1" }
		};
		AssetType[] back = AssetsManager.Deserialize<AssetType[]>(AssetsManager.Serialize(list));
		Assert.Equal(2, back.Length);
		for (int i = 0; i < list.Length; i++)
		{
			Assert.Equal(list[i].link, back[i].link);
			Assert.Equal(list[i].version, back[i].version);
			Assert.Equal(list[i].changes, back[i].changes);
			Assert.Equal(list[i].label, back[i].label);
		}
	}

	[Fact]
	public void BannerIdsCountUpFromOne()
	{
		Assert.Equal(1, GADBannerIdFactory.nextId);
		Assert.Equal(2, GADBannerIdFactory.nextId);
		Assert.Equal(3, GADBannerIdFactory.nextId);
	}
}
