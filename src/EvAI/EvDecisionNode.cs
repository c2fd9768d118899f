/*
 * Branches the AI tree: Update invokes the decision delegate, then returns the yes child's Update
 * result when it is true and the no child's otherwise.
 */
namespace Evolution.EvAI
{
    internal class EvDecisionNode : EvAINode
    {
        #region Delegates

        public delegate bool DecisionDelegate();

        #endregion

        #region Members

        DecisionDelegate m_decision_func;
        EvAINode m_yes_box;
        EvAINode m_no_box;

        #endregion  //Members

        #region Constructors

        public EvDecisionNode(DecisionDelegate a_decision_func)
        {
            m_decision_func = a_decision_func;
        }

        #endregion // Constructors

        #region Properties

        internal EvAINode YesBox
        {
            get { return m_yes_box; }
            set { m_yes_box = value; }
        }

        internal EvAINode NoBox
        {
            get { return m_no_box;}
            set{m_no_box = value;}
        }

        #endregion //Properties

        #region Methodes
        /// <summary>
        /// The constructor sets neither child, so assign the branch that will be taken through
        /// YesBox or NoBox first or Update throws. Nested decision nodes evaluate one delegate per
        /// level until a leaf answers.
        /// </summary>
        public override EvAINode.EvNodeResult Update()
        {
            if (m_decision_func.Invoke())
            {
                return m_yes_box.Update();
            }
            return m_no_box.Update();
        }

        #endregion  //Methodes
    }
}
