/*
 * Turns each signed x angle into a predicted angle. A factor k is chosen from a band table by the
 * angle's magnitude, optionally raised by a per-angle manual correction, and given the angle's
 * sign. It is then combined with the angle widened by tol_set. Estimate must run after the
 * constructor and fills k_list and new_x in input order, one entry per x angle. Both lists are
 * appended to, so a second call doubles them.
 */
using System;
using System.Collections.Generic;
using Porcupine.Core.Utils;

namespace Porcupine.Core.AngleComputations
{
    public class AnglePrediction
    {
        /// <summary>
        /// Band factor for the current angle. It persists across iterations, so an angle matching
        /// no band (exactly zero, for example) reuses the previous angle's k, or 0 for the first.
        /// </summary>
        double k;


        public List<double> x_angles, y_angles;
        bool if_manual;
        List<double> manuals;

        /// <summary>
        /// Parallel outputs: k_list[j] holds the signed factor and new_x[j] the predicted value for
        /// x_angles[j].
        /// </summary>
        public List<double> new_x = new List<double>(),
                          k_list = new List<double>();
        double n;
        double sign;
        double passX;
        double tol_set = 10.322000000000003;

        public AnglePrediction(List<double> x,List<double> y, List<double> manual, bool if_man)
        {
            x_angles = x;
            y_angles = y;
            manuals = manual;
            if_manual = if_man;


        }

        /// <summary>
        /// Example: 40 gives sign 1, n = 50.322 and k = 22.2, so new_x gets -(50.322 + 22.2) =
        /// -72.522. With -90, n = -100.322 and k = 18.5 is signed to -18.5, so new_x gets 118.822.
        /// </summary>
        public void Estimate()
        {

            for (int j = 0; j < x_angles.Count; j++)
            {
                var get_ang = x_angles[j];
                if (get_ang >= 0)
                {
                    // Zero counts as positive.
                    sign = 1.0;
                    n = get_ang + tol_set;
                }
                else
                {
                    sign = -1.0;
                    n = get_ang - tol_set;

                }
                // The bands below test the magnitude, so -40 and 40 get the same k; sign restores
                // the direction afterwards.
                get_ang = Math.Abs(get_ang);


                if (get_ang > 80 && get_ang <= 100)
                {
                    k = 18.5;

                }
                else if (get_ang > 60 && get_ang <= 80)
                {
                    k = 19;

                }
                else if (get_ang > 50 && get_ang <= 60)
                {
                    k = 20;

                }
                else if (get_ang > 45 && get_ang <= 50)
                {
                    k = 21;

                }
                else if (get_ang > 35 && get_ang <= 45)
                {
                    k = 22.2;

                }
                else if (get_ang >= 30 && get_ang <= 35)
                {
                    k = 30;

                }
                else if (get_ang < 30 && get_ang > 0)
                {
                    k = 30;

                }
                else if (get_ang > 100 && get_ang <= 120)
                {
                    k = 23;


                }
                else if (get_ang > 120 && get_ang <= 135)
                {
                    k = 24.5;

                }
                else if (get_ang > 135 && get_ang <= 150)
                {
                    k = 26.0;

                }
                else if (get_ang > 150)
                {
                    k = 28.0;

                }
                var tool_got = k;
                // The manual corrections apply only when there is one per angle. Otherwise they
                // are all ignored without notice. They are added to this joint's k alone.
                if (if_manual)
                {
                    if (manuals.Count == x_angles.Count)
                    {
                        tool_got = k + manuals[j];

                    }
                }
                var c_k = tool_got * sign;
                k_list.Add(c_k);
                // n and c_k carry the input's sign and the sum is negated, so with positive k the
                // prediction has the opposite sign to a non-zero input angle.
                passX = -1.0 * (n + c_k);


                new_x.Add(passX);
            }
        }
    }
}
