using UnityEngine;

/// <summary>
/// Race progress for display; it holds no logic of its own.
/// </summary>
public class CheckpointEvent {

		public int Position;	// Position at checkpoint
		public int TotalRacers;	// Number of total racers
		public int CheckpointNumber;	//  Checkpoint number
		public int TotalCheckpoints;	//  Total number of checkpoints on this track
		public int DamageAmount;
		public bool IsOfficial;
		public bool IsDailyChallenge;
		public int PlayerXpLevel;
}
