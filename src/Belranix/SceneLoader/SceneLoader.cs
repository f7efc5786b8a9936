/*
 * Defines the SceneSkipType and LoadingType option sets for the Belranix.SceneLoader namespace.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Belranix.SceneLoader
{
	public enum SceneSkipType
	{
		None, Button, Instant, InstantComplete, AnyKey
	}

	public enum LoadingType
	{
		Async, Fake
	}
}
