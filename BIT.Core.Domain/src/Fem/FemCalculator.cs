/*
 * Assembles and solves a linear static finite-element model of a beam frame over several numbered
 * load cases. The constructor copies the definition into node, beam, section, impact, driveway and
 * surface-order lists, and routes FemMatrix's static progress callbacks to this instance.
 * Calculate builds the global stiffness matrix, turns the impacts into a force matrix with one
 * column per load case, applies imposed movements, suppresses supported freedom degrees with a
 * 1e30 diagonal, and solves for Displacements. Displacement, beam-force, reaction and surface
 * queries read Displacements afterwards, and GetNodeDisplacements throws until a solve has
 * succeeded. AppForces is rebuilt by each ImpactVector call, and GetLoadCaseCount reads it, so the
 * count is only meaningful after ImpactVector.
 */
#region Using
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
#endregion

namespace BIT.Core.Domain.Fem
{


	public class FemCalculator : IFemCalculator
	{
		/// <summary>
		/// Receives an overall progress percentage; when the callback returns false, the step
		/// handlers below return false to FemMatrix as well.
		/// </summary>
		public delegate bool SolveStepPercentDelegate(double stepPercent);

		/// <summary>
		/// Rows are equation indices and columns are load cases, with load case n stored in column
		/// n - 1; Calculate replaces it with the solver's result.
		/// </summary>
		protected FemMatrix Displacements = new FemMatrix(0, 0);
		private readonly FemNodeList Nodes;
		private readonly FemBeamList Beams;
		private readonly FemSectionList Sections;
		private readonly FemImpactList Impacts;
		private readonly FemDriveWayList DriveWay;
		private readonly FemSurfaceOrderList SurfaceOrders;

		/// <summary>
		/// Flat list of nodal forces from every impact kind, cleared and refilled by ApplyImpacts.
		/// </summary>
		private List<IFemForce> AppForces = (new List<IFemForce>());

		private FemTracing Report = FemTracing.GetInstance();
		/// <summary>
		/// First load-case number of the driveway columns, set by ImpactVector to the ordinary
		/// load-case count + 1.
		/// </summary>
		protected int driveWayStartLoadCase;
		protected bool Calculated { get; set; }

		protected internal bool IgnoreCalculate { get; set; }


		/// <summary>
		/// Static, so it is shared by every calculator instance and holds a single listener.
		/// </summary>
		public static SolveStepPercentDelegate
			solveStepPercentEvent;

		/// <summary>
		/// Maps this calculation's progress into a sub-range of the listener's scale; for example,
		/// start 20 and end 60 give a span of 40.
		/// </summary>
		public void SetProgressInfo(double startPercent = 0, double endPercent = 100)
		{
			this._startPercent = startPercent;
			this._endPercent = endPercent;
		}

		private double _startPercent = 0, _endPercent = 100;

		private double getTotalPercent
		{
			get { return this._endPercent - this._startPercent; }
		}


		/// <summary>
		/// Last decomposition step that was reported; repeated or older step numbers are skipped,
		/// and it is reset to 0 after the final step.
		/// </summary>
		private int currStep = 0;

		/// <summary>
		/// Decomposition fills the first 80% of the sub-range. Example: step 50 of 200 with start
		/// 20 and end 60 gives 20 + (50/200*80)*40/100 = 28.
		/// </summary>
		private bool OnMatrixInvertionStep(int totalStepCount, int currentStepNumber)
		{
			if (this.currStep >= currentStepNumber || currentStepNumber == 0)
				return true;
			// Only every 100th step is written to the report; progress goes to the listener on
			// every new step.
			if (currentStepNumber % 100 == 0)
			{
				Report.Add(0, FemMessageType.Information, "Шаг декомпозициии матрицы жесткости " + Convert.ToString(currentStepNumber) + " из " + Convert.ToString(totalStepCount));
			}

			if (FemCalculator.solveStepPercentEvent != null)
			{

				var durPr = (this._startPercent +
				(Convert.ToDouble(currentStepNumber) / Convert.ToDouble(totalStepCount) * 80.0) *
				this.getTotalPercent / 100.0);

				if (!FemCalculator.solveStepPercentEvent(durPr))
					return false;
			}

			this.currStep = currentStepNumber;
			if (totalStepCount == currentStepNumber)
				this.currStep = 0;
			return true;

		}

		/// <summary>
		/// Solving the right-hand sides fills the last 20% of the sub-range. Example: load case 3
		/// of 4 with start 0 and end 100 gives 3/4*20 + 80 = 95.
		/// </summary>
		private bool OnFinishLoadCase(int totalLoadCaseCount, int currentLoadCaseNumber)
		{
			Report.Add(0, FemMessageType.Information, "Шаг загружения нагрузкой " + Convert.ToString(currentLoadCaseNumber) + " из " + Convert.ToString(totalLoadCaseCount));

			if (FemCalculator.solveStepPercentEvent != null)
			{

				var durPr = (this._startPercent +
				(Convert.ToDouble(currentLoadCaseNumber) / Convert.ToDouble(totalLoadCaseCount) * 20.0 + 80.0) *
				this.getTotalPercent / 100.0);

				if (!FemCalculator.solveStepPercentEvent(durPr))
					return false;
			}

			return true;

		}

		/// <summary>
		/// The FemMatrix step events are static, so the most recently constructed calculator
		/// receives the progress of every later FemMatrix solve.
		/// </summary>
		public FemCalculator(IFemDefinition definition)
		{
			if (definition == null)
				throw new ArgumentNullException("Определение FemDefinition не может быть null");

			Nodes = new FemNodeList(definition.Nodes);
			Beams = new FemBeamList(definition.Beams);
			Sections = new FemSectionList(definition.Sections);
			Impacts = new FemImpactList(definition.Impacts);
			DriveWay = new FemDriveWayList(definition.DriveWay);
			SurfaceOrders = new FemSurfaceOrderList(definition.SurfaceOrders);


			Displacements.SetLength(0, 0);
			FemMatrix.matrixDecomposeStepEvent =
				new FemMatrix.SolveStepDelegate(this.OnMatrixInvertionStep);
			FemMatrix.rightPartSolveStepEvent =
				new FemMatrix.SolveStepDelegate(this.OnFinishLoadCase);

			Calculated = false;
		}

		public bool IsCalculated()
		{
			return Calculated;
		}

		/// <summary>
		/// Runs Calculate on a thread-pool thread, so the progress callbacks arrive on that thread.
		/// </summary>
		public async Task CalculateAsync()
		{
			await Task.Run(() => Calculate());
		}

		/// <summary>
		/// The report is cleared before anything else. IgnoreCalculate and an earlier successful
		/// solve both return without solving.
		/// </summary>
		public void Calculate()
		{
			Report.Clear();
			if (IgnoreCalculate)
			{
				Report.Add(0, FemMessageType.Information, "Включена опция игнорирования расчета");
				return;
			}
			if (Calculated)
			{
				Report.Add(0, FemMessageType.Information, "Расчет уже выполнен");
				return;
			}
			Report.Add(0, FemMessageType.Information, "Начало вычисления перемещений...");

			Report.Add(0, FemMessageType.Information, "Формирование матрицы жесткости конструкции...");
			FemSMatrix StiffnessMatrix = GetStiffnessMatrix();

			Report.Add(0, FemMessageType.Information, "Формирование вектара нагрузок...");
			// ImpactVector refills AppForces, which GetLoadCaseCount below depends on, so this
			// call must come first.
			FemMatrix ForceVector = this.ImpactVector();
			// Imposed movements read the stiffness columns before the supports clear them.
			ApplyMovements(StiffnessMatrix, ForceVector);

			Report.Add(0, FemMessageType.Information, "Учет граничных условий...");
			SupportConsidering(StiffnessMatrix);
			int rows = Nodes.EquationCount();
			int cols = GetLoadCaseCount();
			int driveWayLoadCaseCount = DriveWay.Count;
			// Sized and zeroed here, then replaced by the matrix that SPBSystemSolveMult returns.
			Displacements.SetLength(rows, cols + driveWayLoadCaseCount);
			Displacements.Zeroing();
			Report.Add(0, FemMessageType.Information, "Решение СЛАУ...");

			FemMatrix.SystemSolveReport r;

			Displacements = FemMatrix.SPBSystemSolveMult(StiffnessMatrix, ForceVector, out r);
			GC.Collect();

			// Calculated becomes true only here, and every displacement-based query requires it.
			Calculated = r.r1 > 0;
			string message = (Calculated) ? "Расчет успешно завершен." : "Расчет не выполнен";
			Report.Add(0, FemMessageType.Information, message);
		}

		/// <summary>
		/// Node1's six components go to indices 0-5 and node2's to 6-11, in global direction order;
		/// directions without an equation stay 0.
		/// </summary>
		public FemVector BeamDisplacement(IFemBeam beam, int loadCase = -1)
		{
			FemVector beamDisplacements = new FemVector(12);
			FemDispVector node1Disp = GetNodeDisplacements(beam.Node1, loadCase);
			FemDispVector node2Disp = GetNodeDisplacements(beam.Node2, loadCase);
			for (int i = 0; i < 6; i++)
			{
				beamDisplacements[i] = node1Disp[i];
				beamDisplacements[i + 6] = node2Disp[i];
			}
			return beamDisplacements;
		}

		/// <summary>
		/// Linear interpolation between the two end values: for ends 10 and -4 at position 0.25,
		/// the result is 10 + 0.25*(-14) = 6.5. Position 0 is node1 and position 1 is node2.
		/// Components 1 and 2 are then negated.
		/// </summary>
		public FemStrengthVector GetBeamStrength(IFemBeam beam, double relativePosition, int loadCase = -1)
		{

			FemStrengthVector res = new FemStrengthVector();
			FemVector beamDisp = BeamDisplacement(beam, loadCase);
			FemVector localStrength = FemService.GetStrengthByNodes(beam, beamDisp);
			for (int i = 0; i < 6; i++)
			{
				res[i] = localStrength[i] + relativePosition * (localStrength[i + 6] - localStrength[i]);
			}
			res[1] *= -1;
			res[2] *= -1;
			return res;
		}

		/// <summary>
		/// A loadCase of -1 means FemOptions.ActiveLoadCase; load cases are 1-based. The node's
		/// equations occupy consecutive rows from its EquationIndex, and row i belongs to direction
		/// FemOptions.FreedomDegrees[i].
		/// </summary>
		public FemDispVector GetNodeDisplacements(IFemNode node, int loadCase = -1)
		{
			if (!Calculated)
			{
				Report.Add(0, FemMessageType.Error, "Невозможно определить перемещения узла. Не выполнен расчет");
				throw new Exception("Невозможно определить перемещения узла. Не выполнен расчет");
			}
			var opt_lc = (loadCase == -1) ? FemOptions.ActiveLoadCase : loadCase;
			if (opt_lc < 1)
			{
				Report.Add(0, FemMessageType.Error, "Невозможно определить перемещения узла. Номер загружения < 1");
				throw new Exception("Невозможно определить перемещения узла. Номер загружения < 1");
			}
			FemDispVector d = new FemDispVector();
			d.Zeroing();
			int index = Nodes.EquationIndex(node);
			int n = node.GetEquationCount();
			for (int i = 0; i < n; i++)
			{
				int j = (int)(FemOptions.FreedomDegrees[i]);
				d[j] = Displacements[index + i, opt_lc - 1];
			}
			return d;
		}
		/// <summary>
		/// Sums the end forces of every beam attached to the node over its supported directions
		/// only, then subtracts the load applied directly to the node. Returns null when no beam
		/// touches the node, and treats loadCase 0 like -1.
		/// </summary>
		public FemReactionVector GetNodeReactions(FemNode node, int loadCase = -1)
		{
			// Calls ImpactVector again, which rebuilds AppForces from the same impacts.
			FemMatrix forceVector = ImpactVector();
			FemReactionVector strength = new FemReactionVector();
			strength.Zeroing();
			IEnumerable<IFemBeam>
				query = from bem in this.Beams
						where (bem.Node1 == node) || (bem.Node2 == node)
						select bem;
			if (query.Count() < 1)
			{
				Console.WriteLine("Процедура NodeReactions, query.Count () < 1, молчаливый return null");
				return null;
			}

			foreach (var bem in query)
			{
				FemVector beamDisp = BeamDisplacement(bem, loadCase == 0 ? -1 : loadCase);
				FemVector globalStrength = FemService.ReactionByNodes(bem, beamDisp);
				// Selects the half of the 12-vector that belongs to this node.
				int shift = (bem.Node1 == node) ? 0 : 6;
				foreach (var lnk in node.Support)
				{
					int j = (int)lnk;
					strength[j] += globalStrength[j + shift];
				}
			}
			int nodeIndex = Nodes.EquationIndex(node);
			int LoadCase = (loadCase == -1 || loadCase == 0) ? FemOptions.ActiveLoadCase : loadCase;
			if (LoadCase < 1)
			{
				Report.Add(0, FemMessageType.Error, "Невозможно определить реакции в узле. Номер загружения < 1");
				throw new Exception("Невозможно определить реакции в узле. Номер загружения < 1");
			}
			foreach (var lnk in node.Support)
			{
				int j = (int)lnk;
				int index = FemOptions.FreedomDegrees.FindIndex(
					dir => dir == lnk);
				if (index >= 0)
				{
					// Subtracts the external load applied at the support, so only the part carried
					// by the beams remains.
					strength[j] -= forceVector[nodeIndex + index, LoadCase - 1];
				}
			}
			return strength;

		}

		/// <summary>
		/// Driveway entry i maps to load case driveWayStartLoadCase + i. Example: 3 ordinary load
		/// cases give a start of 4, so entry 2 maps to load case 6. The first matching entry wins,
		/// and a node outside the driveway throws.
		/// </summary>
		protected int GetLoadCaseByNode(IFemNode node)
		{
			var q = from frc in this.DriveWay
					where frc.Node == node
					select frc;
			IFemForce driveWayForce = q.FirstOrDefault();
			if (driveWayForce == null)
			{
				Report.Add(0, FemMessageType.Error, "Невозможно определить загружение для узла, поскольку он не является узлом ездового пояса");
				throw new Exception("Невозможно определить загружение для узла, поскольку он не является узлом ездового пояса");
			}
			return this.DriveWay.IndexOf(driveWayForce) + driveWayStartLoadCase;

		}

		/// <summary>
		/// Force in the beam under the driveway load column of influenceNode.
		/// </summary>
		public FemStrengthVector GetDriveWayBeamStrength(IFemBeam beam, double relativePosition, IFemNode influenceNode)
		{
			return GetBeamStrength(beam, relativePosition, this.GetLoadCaseByNode(influenceNode));
		}

		public FemReactionVector GetDriveWayNodeReactions(FemNode reactionNode, FemNode influenceNode)
		{
			return GetNodeReactions(reactionNode, GetLoadCaseByNode(influenceNode));
		}

		public FemDispVector GetDriveWayNodeDisplacements(FemNode displacementsNode, FemNode influenceNode)
		{
			return GetNodeDisplacements(displacementsNode, GetLoadCaseByNode(influenceNode));
		}

		/// <summary>
		/// Returns one point per driveway entry, at that entry's node X and Y. If the order is not
		/// in SurfaceOrders, the array is returned without being filled.
		/// </summary>
		public FemPoint[] GetSurface(FemSurfaceOrder order)
		{
			FemPoint[] surface = new FemPoint[this.DriveWay.Count];
			FemSurfaceOrder surfOrder =
				this.SurfaceOrders.Where(or => or == order).FirstOrDefault();
			if (surfOrder == null)
				return surface;

			for (int i = 0; i < this.DriveWay.Count; i++)
			{
				double x = this.DriveWay[i].Node.X;
				double y = this.DriveWay[i].Node.Y;
				double value = 0;
				// In the static method, a strength order averages, over its beams, that beam's
				// force component divided by section width, for driveway load case i. Other order
				// types give 0 here.
				if (FemOptions.SurfaceCalculateMethod == FemInfluenceSurfaceCalculateType.Static)
				{
					var strOrder = order as FemSurfaceOrderOfStrength;
					if (strOrder != null)
					{
						foreach (var bm in strOrder.Beams)
						{
							FemStrengthVector Strength =
								GetBeamStrength(bm, strOrder.RelativePosition, driveWayStartLoadCase + i);
							int index = (int)strOrder.StrengthType;

							double width = bm.Section.Width;
							value += Strength[index] / width;
						}

						// With no beams this computes 0/0, which is NaN.
						value /= strOrder.Beams.Count();
					}

				}
				else
				{
					// In the kinematic method, the value is the driveway node's displacement in
					// its own direction; order types other than the three listed use a single load
					// case.
					int cntbm = 1;

					if (surfOrder is FemSurfaceOrderOfStrength)
						cntbm = (surfOrder as FemSurfaceOrderOfStrength).Beams.Count();
					if (surfOrder is FemSurfaceOrderOfReaction)
						cntbm = (surfOrder as FemSurfaceOrderOfReaction).Nodes.Count();
					if (surfOrder is FemSurfaceOrderOfDisplacement)
						cntbm = (surfOrder as FemSurfaceOrderOfDisplacement).Nodes.Count();
					for (int j = 0; j < cntbm; j++)
					{
						// Each beam or node has its own dislocation case; the values are summed and
						// then averaged over cntbm.
						double v =
							GetNodeDisplacements(this.DriveWay[i].Node, surfOrder.LoadCase + j)[(int)this.DriveWay[i].Direction];
						//changin values signs for choosen idx's
						var strOrder = order as FemSurfaceOrderOfStrength;
						if (strOrder != null)
						{


							int idx = 0;
							// Past the midpoint, the node2 half (offset 6) decides the sign.
							if (strOrder.RelativePosition > 0.5) idx = 6;
							// The sign follows the order's force component and end, as GetBeamStrength reports it.
							if (FemConstants.StroiMechStrengthIndexChange.Contains((int)strOrder.StrengthType + idx))
								v *= -1;
							// Per section width, as in the static branch.
							v /= strOrder.Beams.ElementAt(j).Section.Width;
						}
						value += v;
					}
					// Average over the beams or nodes, matching the per-beam or per-node load
					// cases that CreateForcesFromSurfaceOrders numbers consecutively.
					value = value / cntbm;

				}
				surface[i] = new FemPoint(x, y, value);
			}
			return surface;

		}



		/// <summary>
		/// Adds koef times the kinematic displacement of each driveway node to surface in place, up
		/// to the shorter of the two lengths. A single load case is used, and the sign index is
		/// taken from the driveway direction.
		/// </summary>
		[Obsolete(@"Этот метод лучше не использовать")]
		public void LayonSurface(double[] surface, FemSurfaceOrder order, double koef = 1)
		{
			FemSurfaceOrder surfOrder =
				this.SurfaceOrders.Where(or => or == order).FirstOrDefault();
			if (surfOrder == null)
				return;

			int min = Math.Min(this.DriveWay.Count, surface.Count());
			for (int i = 0; i < min; i++)
			{
				double value =
					GetNodeDisplacements(this.DriveWay[i].Node, surfOrder.LoadCase)[(int)this.DriveWay[i].Direction];
				//changin values signs for choosen idx's
				if (order is FemSurfaceOrderOfStrength)
				{
					int idx = 0;
					if ((order as FemSurfaceOrderOfStrength).RelativePosition > 0.5) idx = 6;
					if (FemConstants.StroiMechStrengthIndexChange.Contains((int)(this.DriveWay[i].Direction) + idx))
						value *= -1;
				}

				surface[i] = surface[i] + value * koef;
			}



		}


		/// <summary>
		/// Each supported direction that is in FreedomDegrees has its row and column cleared and
		/// its diagonal set to 1e30. With a zero load, the solved displacement there is about
		/// load/1e30, in effect 0.
		/// </summary>
		protected void SupportConsidering(FemSMatrix StiffnessMatrix)
		{
			foreach (var node in Nodes)
			{
				if (node.Support.Count() > 0)
				{
					int index = Nodes.EquationIndex(node);
					foreach (FemDirectionType lnk in node.Support)
					{
						int j = FemOptions.FreedomDegrees.FindIndex(
							dir => dir == lnk);
						if (j >= 0)
						{
							Deletion(index + j, index + j, StiffnessMatrix);
						}
					}
				}
			}
		}

		/// <summary>
		/// Clearing both the row and the column keeps the matrix symmetric; the huge diagonal holds
		/// that freedom degree in place.
		/// </summary>
		protected void Deletion(int RowIndex, int ColIndex, FemSMatrix StiffnessMatrix)
		{
			if ((ColIndex < 0) && (ColIndex > StiffnessMatrix.Size - 1))
			{
				Report.Add(0, FemMessageType.Error, String.Format("Ошибка при \'вычеркивании\' в глобальной матрице жесткости. Индекс колонки {0} выходит за пределы матрицы.", Convert.ToString(ColIndex)));
				throw new Exception(String.Format("Ошибка при \'вычеркивании\'. Индекс колонки {0} выходит за пределы матрицы.", Convert.ToString(ColIndex)));
			}
			if ((RowIndex < 0) && (RowIndex > StiffnessMatrix.Size - 1))
			{
				Report.Add(0, FemMessageType.Error, String.Format("Ошибка при \'вычеркивании\' в глобальной матрице жесткости. Индекс строки {0} выходит за пределы матрицы.", Convert.ToString(ColIndex)));
				throw new Exception(String.Format("Ошибка при \'вычеркивании\'. Индекс строки {0} выходит за пределы матрицы.", Convert.ToString(ColIndex)));
			}
			for (int j = 0; j < StiffnessMatrix.Size; j++)
			{
				StiffnessMatrix[RowIndex, j] = 0;
				StiffnessMatrix[j, ColIndex] = 0;
			}
			StiffnessMatrix[RowIndex, ColIndex] = 1e30;
		}

		/// <summary>
		/// Order: explicit nodal forces, point loads on beams, linear distributed loads, and
		/// finally kinematic surface-order forces.
		/// </summary>
		protected void ApplyImpacts()
		{
			AppForces.Clear();

			ApplyForces();
			ApplyForcesOnBeam();
			ApplyLoads();
			// Kinematic surface-order forces are created last. They take load-case numbers above
			// the existing maximum, read from the other forces in AppForces and the movements.
			CreateForcesFromSurfaceOrders();
		}

		/// <summary>
		/// A movement of a supported freedom degree moves its stiffness column, times the value, to
		/// the right-hand side; its own row gets 1e30 times the value, so that the 1e30 support
		/// diagonal returns the value.
		/// </summary>
		protected void ApplyMovements(FemSMatrix StiffnessMatrix, FemMatrix ForceVector)
		{
			// Movements in directions the node does not support are ignored.
			foreach (FemMovement mv in this.Impacts.OfType<FemMovement>().Where(m => m.Node.Support.Contains(m.Direction)))
			{
				int j = FemOptions.FreedomDegrees.FindIndex(dir => dir == mv.Direction);
				if (j >= 0)
				{
					int k = Nodes.EquationIndex(mv.Node) + j;
					for (int r = 0; r < StiffnessMatrix.Size; r++)
						ForceVector[r, mv.LoadCase - 1] -= StiffnessMatrix[r, k] * mv.Value;
					// Overwrites row k after the loop, so the column term written to it there is
					// discarded.
					ForceVector[k, mv.LoadCase - 1] = 1e30 * mv.Value;
				}
			}
		}

		/// <summary>
		/// Kinematic method only. Each beam of a strength order and each node of a displacement
		/// order gets its own new load case, numbered on from max + 1. Example: with max 3, an
		/// order with 2 beams gets LoadCase 4 and uses cases 4 and 5; a following displacement
		/// order with one node gets 6.
		/// </summary>
		private void CreateForcesFromSurfaceOrders()
		{
			if (FemOptions.SurfaceCalculateMethod == FemInfluenceSurfaceCalculateType.Kinematic)
			{
				const int i0 = 1;
				int lc = this.GetLoadCaseCount() + i0;
				for (int i = 0; i < this.SurfaceOrders.Count; i++)
				{
					this.SurfaceOrders[i].LoadCase = lc;
					var strOrd = this.SurfaceOrders[i] as FemSurfaceOrderOfStrength;
					FemSurfaceOrderOfDisplacement dispOrder;
					if (strOrd != null)
					{
						foreach (var bm in strOrd.Beams)
						{
							FemSMatrix stensor = FemService.GetLocalStiffnessMatrix(bm);
							FemSMatrix convertion = FemService.GetConversionMatrix(bm);
							int id = 0;
							if (strOrd.RelativePosition > 0.5)
								id = 6;

							// Row of the local stiffness matrix for the chosen force component at
							// the chosen end. It is taken through the transposed conversion matrix
							// into global nodal values and applied negated.
							double[] r = stensor.GetRow((int)strOrd.StrengthType + id);
							FemVector rr = new FemVector(12);
							rr.FromArray(r);
							convertion.Transposition();
							FemVector res = FemMatrix.MatrixVectorProduct(convertion, rr);
							FemStrengthVector res1 = new FemStrengthVector();
							FemStrengthVector res2 = new FemStrengthVector();
							for (int j = 0; j < res1.Length; j++)
							{
								res1[j] = -res[j];
								res2[j] = -res[j + 6];
							}
							ApplyForceVector(bm, res1, res2, lc++);
						}

					}
					dispOrder = this.SurfaceOrders[i] as FemSurfaceOrderOfDisplacement;
					if (dispOrder != null)
					{
						foreach (var node in dispOrder.Nodes)
						{
							// Unit force of -1 in the order's Index direction.
							ApplyForce(node, (FemDirectionType)dispOrder.Index, -1, lc++);

						}
					}
				}
			}


		}


		/// <summary>
		/// Appends to AppForces; -1 selects FemOptions.ActiveLoadCase.
		/// </summary>
		public IFemForce ApplyForce(IFemNode node, FemDirectionType direction, double value, int loadCase = -1)
		{
			int lc = loadCase == -1 ? FemOptions.ActiveLoadCase : loadCase;
			FemForce imp = new FemForce(node, direction, value, lc);
			AppForces.Add(imp);
			return imp;
		}

		/// <summary>
		/// Component i is applied in direction i; components smaller in magnitude than
		/// FemOptions.Tolerance are skipped.
		/// </summary>
		public void ApplyForceVector(IFemNode node, IFemVector strength, int loadCase = -1)
		{

			for (int i = 0; i < strength.Length; i++)
				if (!(Math.Abs(strength[i]) < FemOptions.Tolerance))
					ApplyForce(node, (FemDirectionType)i, strength[i], loadCase);
		}

		protected void ApplyForceVector(IFemBeam beam, IFemVector strength1, IFemVector strength2, int loadCase = -1)
		{
			ApplyForceVector(beam.Node1, strength1, loadCase);
			ApplyForceVector(beam.Node2, strength2, loadCase);

		}

		protected void ApplyForces()
		{
			var forces = from fc in this.Impacts.OfType<IFemForce>() select fc;
			AppForces.AddRange(forces);
		}



		/// <summary>
		/// Transforms a local 12-vector of end values to global axes and adds each one, with
		/// opposite sign, as a nodal force. Values within FemConstants.epsilon of zero are dropped.
		/// </summary>
		private void ApplyImpactFromLocalStrengthVector(FemVector strengthVector, IFemBeam beam, int loadCase)
		{
			FemSMatrix convMatrix = FemService.GetConversionMatrix(beam);
			convMatrix.Transposition();

			FemVector forceVector = FemMatrix.MatrixVectorProduct(convMatrix, strengthVector);

			for (int i = 0; i < 6; i++)
			{
				if (!FemGeometry.IsZero2(forceVector[i], FemConstants.epsilon)) AppForces.Add(new FemForce(beam.Node1, (FemDirectionType)i, -forceVector[i], loadCase));
				if (!FemGeometry.IsZero2(forceVector[i + 6], FemConstants.epsilon)) AppForces.Add(new FemForce(beam.Node2, (FemDirectionType)i, -forceVector[i + 6], loadCase));
			}
		}


		/// <summary>
		/// Point load p at distance a = L * RelativePosition from node1. Example: axial p = 10 with
		/// L = 4 and position 0.25 gives a = 1, so the ends get 7.5 and 2.5. A transverse load at
		/// midspan gives p/2 at each end.
		/// </summary>
		protected void ApplyForcesOnBeam()
		{
			var forcesOnBeam = from fcb in this.Impacts.OfType<FemForceOnBeam>() select fcb;
			foreach (FemForceOnBeam imp in forcesOnBeam)
			{
				FemVector strength = new FemVector(12);
				double L = FemService.GetLength(imp.Beam);
				double a = L * imp.RelativePosition;
				double p = imp.Value;
				switch (imp.Direction)
				{
					case FemDirectionType.X:
						strength[0] = p * (L - a) / L;
						strength[6] = p * a / L;
						break;
					case FemDirectionType.Y:
						strength[1] = p * (-3 * Math.Pow(a, 2) * L + 2 * Math.Pow(a, 3) + Math.Pow(L, 3)) / (Math.Pow(L, 3));
						strength[5] = p * a * (-2 * a * L + Math.Pow(a, 2) + Math.Pow(L, 2)) / Math.Pow(L, 2);
						strength[7] = p * Math.Pow(a, 2) * (3 * L - 2 * a) / Math.Pow(L, 3);
						strength[11] = -p * Math.Pow(a, 2) * (L - a) / Math.Pow(L, 2);
						break;
					case FemDirectionType.Z:
						strength[2] = p * (-3 * Math.Pow(a, 2) * L + 2 * Math.Pow(a, 3) + Math.Pow(L, 3)) / (Math.Pow(L, 3));
						strength[4] = -p * a * (-2 * a * L + Math.Pow(a, 2) + Math.Pow(L, 2)) / Math.Pow(L, 2);
						strength[8] = p * Math.Pow(a, 2) * (3 * L - 2 * a) / Math.Pow(L, 3);
						strength[10] = p * Math.Pow(a, 2) * (L - a) / Math.Pow(L, 2);
						break;
					case FemDirectionType.XAxis:
						strength[3] = p * (L - a) / L;
						strength[9] = p * a / L;
						break;
				}
				ApplyImpactFromLocalStrengthVector(strength, imp.Beam, imp.LoadCase);
			}
		}

		/// <summary>
		/// Linearly varying load from p1 at node1 to p2 at node2. Example: uniform q gives qL/2 at
		/// each end, because (7+3)/20 = 1/2, and end moments of qL²/12, because 1/20 + 1/30 = 1/12.
		/// </summary>
		protected void ApplyLoads()
		{
			var q = from ld in this.Impacts.OfType<FemLoad>() select ld;
			foreach (FemLoad imp in q)
			{
				FemVector strength = new FemVector(12);
				double L = FemService.GetLength(imp.Beam);
				double p1 = imp.Value1;
				double p2 = imp.Value2;
				switch (imp.Direction)
				{
					case FemDirectionType.X:
						strength[0] = (2 * p1 + p2) * L / 6;
						strength[6] = (p1 + 2 * p2) * L / 6;
						break;
					case FemDirectionType.Y:
						strength[1] = (7 * p1 + 3 * p2) * L / 20;
						strength[5] = (p1 / 20 + p2 / 30) * Math.Pow(L, 2);
						strength[7] = (3 * p1 + 7 * p2) * L / 20;
						strength[11] = -(p1 / 30 + p2 / 20) * Math.Pow(L, 2);
						break;
					case FemDirectionType.Z:
						strength[2] = (7 * p1 + 3 * p2) * L / 20;
						strength[4] = -(p1 / 20 + p2 / 30) * Math.Pow(L, 2);
						strength[8] = (3 * p1 + 7 * p2) * L / 20;
						strength[10] = (p1 / 30 + p2 / 20) * Math.Pow(L, 2);
						break;
					case FemDirectionType.XAxis:
						strength[3] = (2 * p1 + p2) * L / 6;
						strength[9] = (p1 + 2 * p2) * L / 6;
						break;
				}
				ApplyImpactFromLocalStrengthVector(strength, imp.Beam, imp.LoadCase);
			}

		}

		/// <summary>
		/// Rows are Nodes.TotalFreedomDegrees. Columns are the ordinary load cases plus, in the
		/// static method only, one per driveway entry. driveWayStartLoadCase is set in both
		/// methods.
		/// </summary>
		protected FemMatrix ImpactVector()
		{
			ApplyImpacts();
			int rows = Nodes.TotalFreedomDegrees;


			int cols = GetLoadCaseCount();
			int driveWayLoadCaseCount = 0;
			if (FemOptions.SurfaceCalculateMethod == FemInfluenceSurfaceCalculateType.Static)
				driveWayLoadCaseCount = this.DriveWay.Count;
			this.driveWayStartLoadCase = cols + 1;

			FemMatrix res = new FemMatrix(rows, cols + driveWayLoadCaseCount);


			res.Zeroing();

			int j = 0;
			int r = 0;
			foreach (FemForce imp in AppForces)
			{

				// Forces in the same cell are added together; forces in a direction outside
				// FreedomDegrees are dropped.
				cols = imp.LoadCase - 1;
				r = Nodes.EquationIndex(imp.Node);
				j = FemOptions.FreedomDegrees.FindIndex(
					dir => dir == imp.Direction);
				if (j >= 0)
				{
					res[r + j, cols] += imp.Value;
				}
			}
			if (FemOptions.SurfaceCalculateMethod == FemInfluenceSurfaceCalculateType.Static)
			{
				for (int i = 0; i < this.DriveWay.Count; i++)
				{
					IFemForce aforce = this.DriveWay[i];
					IFemNode node = aforce.Node;
					cols = driveWayStartLoadCase - 1 + i;
					r = Nodes.EquationIndex(node);
					j = FemOptions.FreedomDegrees.FindIndex(
						dir => dir == aforce.Direction);
					if (j >= 0)
					{
						// Driveway values are assigned rather than added, one per column.
						res[r + j, cols] = aforce.Value;
					}

				}

			}
			return res;
		}


		/// <summary>
		/// Returns the highest load-case number, not the number of distinct cases. Forces in cases
		/// 1 and 4 give 4 columns, and columns 2 and 3 stay zero.
		/// </summary>
		public int GetLoadCaseCount()
		{
			// With no forces or movements the count is 0, and the matrices then contain only the
			// driveway columns.
			var cases = AppForces.Select(imp => imp.LoadCase).Concat(this.Impacts.OfType<IFemMovement>().Select(mv => mv.LoadCase));
			if (!cases.Any()) return 0;
			return cases.Max();
		}

		#region SMatrix
		/// <summary>
		/// Size of each node's block in the compact beam matrix; adding NDF selects the node2 rows
		/// or columns.
		/// </summary>
		protected int NDF { get { return FemOptions.NDF; } }
		protected int EUD { get { return FemOptions.EUD; } }

		/// <summary>
		/// Scatters the four node blocks of each beam's compact global matrix into the global
		/// matrix at the nodes' EquationIndex offsets, adding the contributions where beams share a
		/// node.
		/// </summary>
		protected FemSMatrix GetStiffnessMatrix()
		{
			FemSMatrix res = new FemSMatrix(Nodes.EquationCount());
			res.Zeroing();
			foreach (FemBeam bem in Beams)
			{
				FemSMatrix beamMatrix = FemFreedom.GetCompactMatrix(FemService.GetGlobalStiffnessMatrix(bem));
				int r1 = bem.Node1.GetEquationCount();
				int r2 = bem.Node2.GetEquationCount();
				int indx1 = Nodes.EquationIndex(bem.Node1);
				int indx2 = Nodes.EquationIndex(bem.Node2);
				for (int j = 0; j < r1; j++)
				{
					for (int k = 0; k < r2; k++)
					{
						int j1 = indx1 + j;
						int k1 = indx1 + k;
						res[j1, k1] += beamMatrix[j, k];

						int k2 = indx2 + k;
						res[j1, k2] += beamMatrix[j, k + NDF];

						j1 = indx2 + j;
						k1 = indx1 + k;
						res[j1, k1] += beamMatrix[j + NDF, k];
						k2 = indx2 + k;
						res[j1, k2] += beamMatrix[j + NDF, k + NDF];
					}
				}
			}
			return res;



		}
		#endregion
	}
}
