namespace NS_Companion
{
	/// <summary>
	/// One reaction of a companion. Each plays once and is then removed from the companion's list.
	/// </summary>
	[System.Serializable]
	public class ReactionData
	{
		public ReactionConditionType m_ConditionType = ReactionConditionType.RC_TOUCH;
		
		// Seconds after arrival; only RC_ARRIVAL reads it.
		public float m_fElapseTime = 0.0f;
		
		// Animator state on the actor's base layer, cross-faded into; empty plays no animation.
		public string m_AnimationName = string.Empty;
		
		// Voice played through the actor's FacialAnimationBehaviour; empty plays no voice.
		public string m_VoiceName = string.Empty;
	}
}
