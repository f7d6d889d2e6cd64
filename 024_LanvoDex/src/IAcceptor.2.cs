/*
 * Single-method contract that decides whether a given Candidate is accepted.
 */
using System.Windows.Forms;

internal interface IAcceptor
{
	bool Accepts(Candidate candidate);
}
