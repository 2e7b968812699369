/*
 * Serializable object that holds a list of petticle assets.
 */
using System.Collections.Generic;
using System;
using Alriria.Core;

[Serializable]
public class SOPettaker : BaseObject {
	public List<SOPetticle> PetticleList;
}
