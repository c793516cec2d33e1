/*
 * Checks AxAgent's event plumbing. A character loaded by id speaks once before any handler is
 * attached. Then showing it, speaking and unloading it each raise their event to the handler
 * attached for it, in that order.
 */
using System;
using System.Collections.Generic;
using AgentObjects;
using AxAgentObjects;
using Xunit;

namespace SpeechStudio.Tests
{
	public class AgentTests
	{
		[Fact]
		public void EachEventReachesTheHandlerAttachedForItAndIsDroppedWithoutOne()
		{
			AxAgent agent = new AxAgent();
			agent.Characters.Load("Id", "merlin.acs");
			IAgentCtlCharacterEx character = agent.Characters["Id"];
			// Spoken before the handlers exist, so it must leave no entry in events.
			character.Speak("Nobody listens", null);

			List<string> events = new List<string>();
			object started = null;
			agent.ShowEvent += (id, cause) => events.Add("Show " + id + " " + cause);
			agent.RequestStart += request => { started = request; events.Add("Start"); };
			agent.RequestComplete += request => events.Add(request == started ? "Complete" : "Other");
			agent.HideEvent += (id, cause) => events.Add("Hide " + id + " " + cause);

			character.Show(null);
			character.Speak("Hello", null);
			agent.Characters.Unload("Id");
			Assert.Equal(new[] { "Show Id 1", "Start", "Complete", "Hide Id 1" }, events);
		}
	}
}
