/*
 * Starts a puzzle: PuzzleReference is the Resources path of the prefab holding the Puzzle.
 */
public class PuzzleController : ObservationController
{
	public string PuzzleReference;
}
