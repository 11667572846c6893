/*
 * Searches for the best way to clear a solitaire layout. The public GetSolution deals several
 * starting Solutions, the layout's own seed first and random seeds after, explores each in
 * parallel, and returns the completed path with the highest score. Fewer steps break ties, and
 * null is returned if no start clears the tableau. The private GetSolution explores one deal
 * exhaustively with a queue, branching on every playable card and drawing a reserve card only when
 * no tableau card can be played.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Random = System.Random;

namespace AlroVia.RoadTrip.MiniGames.Solitaire.Solver
{
	/// <summary>
	/// Records one move: a tableau position when IsTableau is true, otherwise the reserve position
	/// drawn.
	/// </summary>
	public struct SolutionStep
	{
		public int Index { get; set; }
		public bool IsTableau { get; set; }
	}

	public class Solver
	{
		private static readonly ILogger log = Debug.unityLogger;
		public Solution GetSolution(SolitaireLayout layout, CardDeck cardDeck, int attempts = 10)
		{
			List<Solution> completedSolutions = new List<Solution>(attempts);
			List<Solution> solutionList = new List<Solution>(attempts);
			
			Solution firstSolution = new Solution(layout, cardDeck);
			solutionList.Add(firstSolution);
			
			for (int i = 1; i < attempts; i++)
			{
				// Extra attempts share MatchRule and the node graph of the first start and get
				// their own deck, shuffled with a random seed from 1 to int.MaxValue - 1.
				Solution solution = new Solution()
				{
					Deck = new Deck(cardDeck),
					MatchRule = firstSolution.MatchRule,
					Nodes = firstSolution.Nodes
				}; 
					
				// create solution
				solution.Deck.Shuffle(UnityEngine.Random.Range(1, int.MaxValue));
				solution.Reset(layout);
				solutionList.Add(solution);
			}

			// calculate all completed paths
			Parallel.ForEach(solutionList, currentSolution=>
			{
				// find completed solution
				Solution completedSolution = GetSolution(currentSolution);
				if (completedSolution != null)
				{
					// List is not thread-safe, so adds from parallel workers are serialized by the
					// lock.
					lock (completedSolutions)
					{
						completedSolutions.Add(completedSolution);
					}
				}
			});
				

			// get best solution
			if (completedSolutions.Any())
			{
				log.Log( $"completed solutions {completedSolutions.Count} attempts {attempts}");
				return
					completedSolutions
						.OrderByDescending(solution => solution.Score)
						.ThenBy(solution => solution.Steps.Count)
						.ToList().First();
			}

			return null;
		}
		private Solution GetSolution(Solution initialSolution)
		{
			// init new structures for current solution
			Queue<Solution> solutions = new Queue<Solution>(1024);
			List<Solution> solutionList = new List<Solution>();

			// current solution is the initial one
			solutions.Enqueue(initialSolution);

			while (solutions.Count > 0)
			{
				// get solution to work on
				Solution currentSolution = solutions.Dequeue();

				// add to completed solutions if all active cards in tableau are all inactive
				if (currentSolution.GetIsComplete())
				{
					// Each unused reserve card adds 250; for example, 4 left add 1000.
					currentSolution.Score += (currentSolution.Reserve.Count - currentSolution.ReserveIndex) * 250;
					currentSolution.IsCompleted = true;
					solutionList.Add(currentSolution);
					continue;
				}

				List<ISolutionCard> availableSteps = currentSolution.GetAvailableSteps();
				if (availableSteps.Any())
				{
					// Copies are made before the current solution takes its step, so each copy
					// starts from the same state and plays a different card, while the current
					// solution plays the first one.
					for (int i = 1; i < availableSteps.Count; i++)
					{
						Solution newSolution = new Solution(currentSolution);
						solutions.Enqueue(newSolution);

						ISolutionCard step = availableSteps[i];
						newSolution.DoStep(step);
					}
					
					currentSolution.DoStep(availableSteps[0]);
					solutions.Enqueue(currentSolution);

					continue;
				}
				
				// no available steps, try a reserve
				ISolutionCard reserveCard = currentSolution.GetReserve();
				// With no reserve card left and no playable card, the path is dropped. Every step
				// deactivates a card or advances the reserve, so each path ends.
				if (reserveCard != null)
				{
					// do reserve
					currentSolution.DoReserve(reserveCard);
					solutions.Enqueue(currentSolution);
				}
			}

			if (solutionList.Any())
			{
				Solution bestSolution = 
					solutionList
						.OrderByDescending(solution => solution.Score)
						.ThenBy(solution => solution.Steps.Count)
						.ToList().First();
				log.Log( $"completed {solutionList.Count} best solution seed {bestSolution.Deck.Seed} in {bestSolution.Steps.Count} steps, score {bestSolution.Score}");
				return bestSolution;
			}

			return null;
		}
	}
}
