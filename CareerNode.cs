/*
 * Graph node contract: string ids link a node to its parents and children, plus a position.
 */
using System.Collections.Generic;

public interface CareerNode
{
    string Id { get; set; }

    List<string> Parents { get; set; }

    List<string> Children { get; set; }

    Data_Vector3 PositionInGraph { get; set; }
}
