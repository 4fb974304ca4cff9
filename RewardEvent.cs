/*
 * Carries one reward: which of four kinds, how much, and why.
 */
using UnityEngine;

public class RewardEvent 
{
	public RewardType RewardWith;
	public int RewardAmount;
	public string RewardReason;

	public enum RewardType
	{
		CareerXP,
		TeamXP,
		CareerTicket,
		TeamTicket
	}
}
