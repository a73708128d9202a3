/*
 * Runs groups of action objects as a state machine. The constructor initializes the first action
 * of the first group. Step advances the current action; when it reports completion, Step
 * terminates it and initializes the next action in the same group, wrapping to the start.
 * GoNextGroup and GoGroup terminate the current action and start the first action of another
 * group.
 */
namespace sample.Actions
{
	class ActionManager
	{
		IActionObject[][] actions;
		int currentActionGroup;
		int currentAction;

		public ActionManager( params IActionObject[][] actionGroups )
		{
			actions = actionGroups;
			currentActionGroup = 0;
			currentAction = 0;
			actions[currentActionGroup][currentAction].Init();
		}

		public void Step()
		{
			if( actions[currentActionGroup][currentAction].Step() ) {
				actions[currentActionGroup][currentAction].Terminate();
				currentAction++;
				if( currentAction >= actions[currentActionGroup].Length ) {
					currentAction = 0;
				}
				actions[currentActionGroup][currentAction].Init();
			}
		}

		public void GoNextGroup()
		{
			actions[currentActionGroup][currentAction].Terminate();
			if( ++currentActionGroup >= actions.GetLength( 0 ) ) {
				currentActionGroup = 0;
			}
			currentAction = 0;
			actions[currentActionGroup][currentAction].Init();
		}

		public void GoGroup( int groupnum )
		{
			actions[currentActionGroup][currentAction].Terminate();
			currentAction = 0;
			// groupnum must index an existing group. The group's first action restarts even when
			// it is already the current group.
			currentActionGroup = groupnum;
			actions[currentActionGroup][currentAction].Init();
		}
	}
}
