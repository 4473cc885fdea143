/*
 * Tests that call API methods directly through Game.play and read the success flag, the HTTP
 * status and the parsed response that each call leaves on API.Instance, and that check whether the
 * reachable flag follows a server starting and stopping.
 */
using Network;
using UnityEngine;
using Xunit;

namespace Tests {
	public class ApiTests {
		[Fact]
		public void callsTellSuccessStatusAndTheAnswer() {
			using (new Game(false))
			using (new Servers()) {
				Game.play(runner => API.Instance.register("device", "Checked1", "secret1", "", "bear", new System.Collections.Generic.List<string> { "Red", "Happy", "Fox" }, new System.Collections.Generic.List<string> { "Little", "Fluffy", "Bear" }));
				Assert.True(API.Instance.success);
				Assert.NotNull((string)API.Instance.response["petId"]);

				// Checked1 was registered with a capital letter, so this 409 for checked1 shows
				// that the name check ignores letter case.
				Game.play(runner => API.Instance.checkUsername("checked1"));
				Assert.False(API.Instance.success);
				Assert.Equal(409, API.Instance.status);

				Game.play(runner => API.Instance.login("device", "Checked1", "wrong"));
				Assert.Equal(401, API.Instance.status);

				Game.play(runner => API.Instance.login("device", "Checked1", "secret1"));
				Assert.True(API.Instance.success);
				Assert.False(API.Instance.response["premium"].AsBool);
				Assert.NotNull((string)API.Instance.response["token"]);
			}
		}

		[Fact]
		public void reachableFollowsTheServer() {
			using (new Game(false)) {
				Servers first = new Servers();
				// Waits three seconds after each server start or stop before reading reachable.
				Engine.Wait(3f);
				Assert.True(API.Instance.reachable);

				first.Dispose();
				Engine.Wait(3f);
				Assert.False(API.Instance.reachable);
				// A call made while unreachable leaves status at 0 and response at null.
				Game.play(runner => API.Instance.show());
				Assert.Equal(0, API.Instance.status);
				Assert.Null(API.Instance.response);

				using (new Servers()) {
					Engine.Wait(3f);
					Assert.True(API.Instance.reachable);
				}
			}
		}
	}
}
