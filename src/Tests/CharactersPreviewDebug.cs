/*
 * When enabled, spawns one preview per hero in the database under this object and places them in a
 * row at x = 0, 300, 600 and so on. It does nothing when there is no GameController.
 */
namespace BRARIVEL.FaceGuess.Tests
{
	using Presentation;
	using Systems;
	using UnityEngine;

	public class CharactersPreviewDebug: MonoBehaviour
	{
		[SerializeField] private GameObject _previewPrefab = null;

		private void OnEnable()
		{
			if(GameController.Instance != null)
			{
				var i = 0;

				foreach(var heroHolder in GameController.Instance.heroesDatabase.heroes)
				{
					var preview = Instantiate(_previewPrefab, transform);
					preview.GetComponent<HeroPreview>().Apply(heroHolder.hero);
					preview.GetComponent<RectTransform>().anchoredPosition = new Vector2(i++ * 300, 0f);
				}
			}
		}
	}
}
