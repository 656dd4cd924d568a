namespace WhowatchLib
{
	//
	// 投げ銭
	///////////////////////

	/// <example>
	/// live_sent_itemsオブジェクトの例
	///		  "live_sent_items": [
	///			{
	///			  "id": 84115344385220623,
	///			  "play_item_payment_product_id": 84115344385220600,
	///			  "name": "ビットきゅん",
	///			  "image_url": "http://image.whowatch.tv/user_name/playitem_image/image-84115344385220623-small_image.png",
	///			  "count": 165506
	///			},
	///			{
	///			  "id": 84115026157065231,
	///			  "play_item_payment_product_id": 84115026157065193,
	///			  "name": "よしこ",
	///			  "image_url": "http://image.whowatch.tv/user_name/playitem_image/image-84115026157065231-small_image.png",
	///			  "count": 156
	///			},
	/// </example>
	/// <seealso cref="PlayItems3Result"/>
	public class LiveSentItem3
	{
		/// <summary>
		/// The sample id fields are not mapped, so only the name, image and running count are kept.
		/// </summary>
		public string name { get; set; }
		public string image_url { get; set; }
		/// <summary>
		/// count is an int. The sample total of 165506 fits, but counts above int.MaxValue would
		/// fail to deserialize.
		/// </summary>
		public int count { get; set; }
	}
}
