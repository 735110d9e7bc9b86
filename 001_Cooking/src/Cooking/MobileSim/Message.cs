/*
 * Serializable chat data: people flagged isMe, a chat with one person, and messages whose IsFromMe
 * follows the sender.
 */
using System;
using UnityEngine;

namespace Cooking.MobileSim
{
	[Serializable]
	public class People
	{
		public bool isMe;
		public string name;
	}

	[Serializable]
	public class Chat
	{
		public People with;
	}

	[Serializable]
	public class Message
	{
		public People    sender;
		public string    text;
		public Texture2D image;

		public bool IsFromMe => this.sender.isMe;
	}
}
