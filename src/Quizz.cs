using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A question of the Quizz table with its answers for the buttons.
/// </summary>
public class Quizz : DBQuizz
{
	public class Answer
	{
		public string answerText;
		public bool isGood;
	}

	// The non-empty bad answers.
	private List<string> badAnswers = null;

	public void quizzSetup()
	{
		badAnswers = new List<string>();
		foreach (string bad in new string[] { BadAnswer1, BadAnswer2, BadAnswer3, BadAnswer4, BadAnswer5, BadAnswer6 })
		{
			if (!string.IsNullOrEmpty(bad))
				badAnswers.Add(bad);
		}
	}

	/// <summary>
	/// The good answer and n-1 bad ones picked at random, in random order.
	/// </summary>
	public List<Answer> getAnswers(int n)
	{
		if (badAnswers == null)
			quizzSetup();

		List<string> bads = new List<string>(badAnswers);
		List<Answer> answers = new List<Answer>();
		answers.Add(new Answer { answerText = GoodAnswer, isGood = true });
		while (answers.Count < n && bads.Count > 0)
		{
			int i = Random.Range(0, bads.Count);
			answers.Add(new Answer { answerText = bads[i], isGood = false });
			bads.RemoveAt(i);
		}

		// shuffle
		for (int i = answers.Count - 1; i > 0; i--)
		{
			int j = Random.Range(0, i + 1);
			Answer tmp = answers[i];
			answers[i] = answers[j];
			answers[j] = tmp;
		}
		return answers;
	}
}
