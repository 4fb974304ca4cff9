/*
 * Reads and writes the wire form of VMessage and of the planet, track, lap, quaternion and vector
 * types, as part of the PRProtoBufSerializer type model, through protobuf-net's ProtoReader and
 * ProtoWriter. Each Read walks field headers to the end of its message or sub-item and creates its
 * target on the first field unless it was handed one to merge into. Nested messages recurse into
 * the matching overload between sub-item tokens. Each Write rejects subclasses, then emits fields
 * in ascending number and leaves out null strings, null lists and some zero scalars. CloudStorage
 * sends VMessages through this serializer, so numbers must match what the server expects.
 */
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

public sealed partial class PRProtoBufSerializer : ProtoBuf.Meta.TypeModel
{
	/// <summary>
	/// Reads VMessage fields until ReadFieldHeader returns 0 at the end of the message or sub-item,
	/// merging into the given instance or building one. Scalar fields take the last value seen and
	/// string fields the last non-null one. List fields grow, and nested messages merge into what
	/// is already there.
	/// </summary>
	private static VMessage Read(VMessage instance, ProtoBuf.ProtoReader reader)
	{
		int field;
		// The tests nest inside out: each failed test descends a level, and the else branch of the
		// test for N handles field N. Field 1's handler is therefore the outermost else, near the
		// end of the loop, and field 33's is the innermost.
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (field != 1)
			{
				if (field != 2)
				{
					if (field != 3)
					{
						if (field != 4)
						{
							if (field != 5)
							{
								if (field != 7)
								{
									if (field != 8)
									{
										if (field != 9)
										{
											if (field != 10)
											{
												if (field != 11)
												{
													if (field != 12)
													{
														if (field != 13)
														{
															if (field != 14)
															{
																if (field != 15)
																{
																	if (field != 16)
																	{
																		if (field != 17)
																		{
																			if (field != 18)
																			{
																				if (field != 19)
																				{
																					if (field != 20)
																					{
																						if (field != 21)
																						{
																							if (field != 22)
																							{
																								if (field != 23)
																								{
																									if (field != 24)
																									{
																										if (field != 25)
																										{
																											if (field != 26)
																											{
																												if (field != 27)
																												{
																													if (field != 28)
																													{
																														if (field != 29)
																														{
																															if (field != 30)
																															{
																																if (field != 31)
																																{
																																	if (field != 32)
																																	{
																																		if (field != 33)
																																		{
																																			// Unknown field numbers are skipped rather than
																																			// rejected, so newer senders can add fields. Field 6
																																			// is not mapped here, so it is skipped as well.
																																			if (instance == null)
																																			{
																																				VMessage message = new VMessage();
																																				// Every creation path registers the new object with
																																				// the reader before any nested reads happen. This
																																				// keeps the reader's object tracking consistent
																																				// whichever field arrives first.
																																				ProtoBuf.ProtoReader.NoteObject(message, reader);
																																				instance = message;
																																			}
																																			reader.SkipField();
																																		}
																																		else
																																		{
																																			if (instance == null)
																																			{
																																				VMessage message2 = new VMessage();
																																				ProtoBuf.ProtoReader.NoteObject(message2, reader);
																																				instance = message2;
																																			}
																																			DriverRankings value = instance.DriverRankings;
																																			// Nested messages are read between StartSubItem and
																																			// EndSubItem. This limits the inner read to its
																																			// length prefix and checks that all of it was
																																			// consumed.
																																			ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
																																			// The existing DriverRankings is passed in, so a
																																			// repeated field 33 merges into the current object
																																			// instead of replacing it.
																																			DriverRankings value2 = PRProtoBufSerializer.Read(value, reader);
																																			ProtoBuf.ProtoReader.EndSubItem(token, reader);
																																			// A null result leaves the property untouched. The
																																			// same pattern guards every reference-typed field
																																			// below.
																																			if (value2 != null)
																																			{
																																				instance.DriverRankings = value2;
																																			}
																																		}
																																	}
																																	else
																																	{
																																		if (instance == null)
																																		{
																																			VMessage message3 = new VMessage();
																																			ProtoBuf.ProtoReader.NoteObject(message3, reader);
																																			instance = message3;
																																		}
																																		// Field 32 is a float read straight into
																																		// DriverPoints. A repeated occurrence overwrites it,
																																		// so the last one wins.
																																		instance.DriverPoints = reader.ReadSingle();
																																	}
																																}
																																else
																																{
																																	if (instance == null)
																																	{
																																		VMessage message4 = new VMessage();
																																		ProtoBuf.ProtoReader.NoteObject(message4, reader);
																																		instance = message4;
																																	}
																																	// A string that reads as null never overwrites a
																																	// value that is already set.
																																	string text = reader.ReadString();
																																	if (text != null)
																																	{
																																		// Field 31 sets Platform on the message itself. The
																																		// Platform inside a nested CareerData is a separate
																																		// property and is not touched here.
																																		instance.Platform = text;
																																	}
																																}
																															}
																															else
																															{
																																// Field 30 holds planet parameters, one
																																// length-prefixed entry per planet, in the layout
																																// Write(PlanetParameters) produces.
																																// LoadGameParameters hands the resulting list on and
																																// turns an empty one into null.
																																if (instance == null)
																																{
																																	VMessage message5 = new VMessage();
																																	ProtoBuf.ProtoReader.NoteObject(message5, reader);
																																	instance = message5;
																																}
																																List<PlanetParameters> value3 = instance.PlanetParameters;
																																List<PlanetParameters> y = value3;
																																if (value3 == null)
																																{
																																	value3 = new List<PlanetParameters>();
																																}
																																// The loop keeps reading while the next header has
																																// the same field number. Consecutive repeated
																																// entries are therefore consumed in one pass, and
																																// entries that appear later with other fields in
																																// between start a new pass that adds to the same
																																// list.
																																int fieldNumber = reader.FieldNumber;
																																do
																																{
																																	List<PlanetParameters> value4 = value3;
																																	ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
																																	// Each list element is read into a fresh object
																																	// (null instance) rather than merged into an
																																	// existing one.
																																	PlanetParameters value5 = PRProtoBufSerializer.Read((PlanetParameters)null, reader);
																																	ProtoBuf.ProtoReader.EndSubItem(token, reader);
																																	value4.Add(value5);
																																}
																																while (reader.TryReadFieldHeader(fieldNumber));
																																// The list is assigned back only when it was newly
																																// created here. An existing list was filled in
																																// place, so it needs no setter call.
																																List<PlanetParameters> list = (y != value3) ? value3 : null;
																																if (list != null)
																																{
																																	instance.PlanetParameters = list;
																																}
																															}
																														}
																														else
																														{
																															if (instance == null)
																															{
																																VMessage message6 = new VMessage();
																																ProtoBuf.ProtoReader.NoteObject(message6, reader);
																																instance = message6;
																															}
																															ScoringParameters value6 = instance.ScoringParameters;
																															ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
																															// Field 29 merges into any ScoringParameters already
																															// present, in the same way as field 33.
																															// LoadGameParameters passes the result on as it
																															// stands.
																															ScoringParameters value7 = PRProtoBufSerializer.Read(value6, reader);
																															ProtoBuf.ProtoReader.EndSubItem(token, reader);
																															if (value7 != null)
																															{
																																instance.ScoringParameters = value7;
																															}
																														}
																													}
																													else
																													{
																														if (instance == null)
																														{
																															VMessage message7 = new VMessage();
																															ProtoBuf.ProtoReader.NoteObject(message7, reader);
																															instance = message7;
																														}
																														// Field 28 is a 64-bit integer kept apart from
																														// Session, which is field 4.
																														instance.PlayerSession = reader.ReadInt64();
																													}
																												}
																												else
																												{
																													if (instance == null)
																													{
																														VMessage message8 = new VMessage();
																														ProtoBuf.ProtoReader.NoteObject(message8, reader);
																														instance = message8;
																													}
																													// Field 27 is the challenge length that
																													// LoadChallengeRaces sends, read as an unsigned
																													// 32-bit value.
																													instance.ChallengeLength = reader.ReadUInt32();
																												}
																											}
																											else
																											{
																												if (instance == null)
																												{
																													VMessage message9 = new VMessage();
																													ProtoBuf.ProtoReader.NoteObject(message9, reader);
																													instance = message9;
																												}
																												// Field 26; LoadTournament sends its try count here.
																												instance.Difficulty = reader.ReadInt32();
																											}
																										}
																										else
																										{
																											if (instance == null)
																											{
																												VMessage message10 = new VMessage();
																												ProtoBuf.ProtoReader.NoteObject(message10, reader);
																												instance = message10;
																											}
																											// Field 25 is an unsigned filter value that the
																											// ranking and best-time requests pass through
																											// unchanged.
																											instance.Filter = reader.ReadUInt32();
																										}
																									}
																									else
																									{
																										if (instance == null)
																										{
																											VMessage message11 = new VMessage();
																											ProtoBuf.ProtoReader.NoteObject(message11, reader);
																											instance = message11;
																										}
																										// Field 24 holds the careers that
																										// LoadFBFriendsWithIds completes with. If the field
																										// never appears, CareerList keeps what the instance
																										// already had, and that method turns a null list
																										// into an empty one.
																										List<CareerData> value8 = instance.CareerList;
																										List<CareerData> z = value8;
																										if (value8 == null)
																										{
																											value8 = new List<CareerData>();
																										}
																										int fieldNumber2 = reader.FieldNumber;
																										do
																										{
																											List<CareerData> value9 = value8;
																											ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
																											// Each career is read into a new object through the
																											// CareerData overload of Read, so one friend's data
																											// can never merge into another's.
																											CareerData value10 = PRProtoBufSerializer.Read((CareerData)null, reader);
																											ProtoBuf.ProtoReader.EndSubItem(token, reader);
																											value9.Add(value10);
																										}
																										while (reader.TryReadFieldHeader(fieldNumber2));
																										List<CareerData> list2 = (z != value8) ? value8 : null;
																										if (list2 != null)
																										{
																											instance.CareerList = list2;
																										}
																									}
																								}
																								else
																								{
																									if (instance == null)
																									{
																										VMessage message12 = new VMessage();
																										ProtoBuf.ProtoReader.NoteObject(message12, reader);
																										instance = message12;
																									}
																									// Field 23 is the id list that the friends requests
																									// send. Strings go into this list without the null
																									// check that the single-string fields use.
																									List<string> value11 = instance.GenericIds;
																									List<string> y2 = value11;
																									if (value11 == null)
																									{
																										value11 = new List<string>();
																									}
																									int fieldNumber3 = reader.FieldNumber;
																									do
																									{
																										value11.Add(reader.ReadString());
																									}
																									while (reader.TryReadFieldHeader(fieldNumber3));
																									List<string> list3 = (y2 != value11) ? value11 : null;
																									if (list3 != null)
																									{
																										instance.GenericIds = list3;
																									}
																								}
																							}
																							else
																							{
																								if (instance == null)
																								{
																									VMessage message13 = new VMessage();
																									ProtoBuf.ProtoReader.NoteObject(message13, reader);
																									instance = message13;
																								}
																								// Field 22 serves as a ranking in replies and as a
																								// requested count in LoadRaceData. The last value on
																								// the wire wins.
																								instance.Ranking = reader.ReadInt32();
																							}
																						}
																						else
																						{
																							if (instance == null)
																							{
																								VMessage message14 = new VMessage();
																								ProtoBuf.ProtoReader.NoteObject(message14, reader);
																								instance = message14;
																							}
																							// Field 21; StoreTournamentData copies the
																							// tournament's parameter id here.
																							string text2 = reader.ReadString();
																							if (text2 != null)
																							{
																								instance.TournamentId = text2;
																							}
																						}
																					}
																					else
																					{
																						if (instance == null)
																						{
																							VMessage message15 = new VMessage();
																							ProtoBuf.ProtoReader.NoteObject(message15, reader);
																							instance = message15;
																						}
																						// Field 20 holds tournaments, appended in wire
																						// order. LoadTournament completes with this list,
																						// and StoreTournamentData sends one entry in it.
																						List<TournamentData> value12 = instance.TournamentData;
																						List<TournamentData> y3 = value12;
																						if (value12 == null)
																						{
																							value12 = new List<TournamentData>();
																						}
																						int fieldNumber4 = reader.FieldNumber;
																						do
																						{
																							List<TournamentData> value13 = value12;
																							ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
																							TournamentData value14 = PRProtoBufSerializer.Read((TournamentData)null, reader);
																							ProtoBuf.ProtoReader.EndSubItem(token, reader);
																							value13.Add(value14);
																						}
																						while (reader.TryReadFieldHeader(fieldNumber4));
																						List<TournamentData> list4 = (y3 != value12) ? value12 : null;
																						if (list4 != null)
																						{
																							instance.TournamentData = list4;
																						}
																					}
																				}
																				else
																				{
																					if (instance == null)
																					{
																						VMessage message16 = new VMessage();
																						ProtoBuf.ProtoReader.NoteObject(message16, reader);
																						instance = message16;
																					}
																					// Field 19 holds replay ids: StoreRaceData returns
																					// them, and LoadRaceDataWithIds sends them. Like
																					// GenericIds, entries are added without a null
																					// check.
																					List<string> value15 = instance.RaceDataIds;
																					List<string> y4 = value15;
																					if (value15 == null)
																					{
																						value15 = new List<string>();
																					}
																					int fieldNumber5 = reader.FieldNumber;
																					do
																					{
																						value15.Add(reader.ReadString());
																					}
																					while (reader.TryReadFieldHeader(fieldNumber5));
																					List<string> list5 = (y4 != value15) ? value15 : null;
																					if (list5 != null)
																					{
																						instance.RaceDataIds = list5;
																					}
																				}
																			}
																			else
																			{
																				if (instance == null)
																				{
																					VMessage message17 = new VMessage();
																					ProtoBuf.ProtoReader.NoteObject(message17, reader);
																					instance = message17;
																				}
																				string text3 = reader.ReadString();
																				if (text3 != null)
																				{
																					instance.GeoIpFlag = text3;
																				}
																			}
																		}
																		else
																		{
																			if (instance == null)
																			{
																				VMessage message18 = new VMessage();
																				ProtoBuf.ProtoReader.NoteObject(message18, reader);
																				instance = message18;
																			}
																			// Field 17 is the single record that LoadRaceRecord
																			// returns and StoreRaceRecord sends. It merges into
																			// any record already on the instance.
																			BestRaceTimesItem value16 = instance.RaceRecord;
																			ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
																			BestRaceTimesItem value17 = PRProtoBufSerializer.Read(value16, reader);
																			ProtoBuf.ProtoReader.EndSubItem(token, reader);
																			if (value17 != null)
																			{
																				instance.RaceRecord = value17;
																			}
																		}
																	}
																	else
																	{
																		if (instance == null)
																		{
																			VMessage message19 = new VMessage();
																			ProtoBuf.ProtoReader.NoteObject(message19, reader);
																			instance = message19;
																		}
																		// Field 16; LoadTournament also uses it to send the
																		// frozen rating.
																		instance.SkillRating = reader.ReadSingle();
																	}
																}
																else
																{
																	if (instance == null)
																	{
																		VMessage message20 = new VMessage();
																		ProtoBuf.ProtoReader.NoteObject(message20, reader);
																		instance = message20;
																	}
																	// Field 15; LoadBestTimeRanking puts the time to
																	// rank here and LoadBestRaceTimes the player's best.
																	instance.PersonalBest = reader.ReadSingle();
																}
															}
															else
															{
																if (instance == null)
																{
																	VMessage message21 = new VMessage();
																	ProtoBuf.ProtoReader.NoteObject(message21, reader);
																	instance = message21;
																}
																// Field 14 is the career that LoadCareerData
																// completes with and StoreCareerData sends.
																CareerData value18 = instance.CareerData;
																ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
																CareerData value19 = PRProtoBufSerializer.Read(value18, reader);
																ProtoBuf.ProtoReader.EndSubItem(token, reader);
																if (value19 != null)
																{
																	instance.CareerData = value19;
																}
															}
														}
														else
														{
															if (instance == null)
															{
																VMessage message22 = new VMessage();
																ProtoBuf.ProtoReader.NoteObject(message22, reader);
																instance = message22;
															}
															SkillRankings value20 = instance.SkillRankings;
															ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
															SkillRankings value21 = PRProtoBufSerializer.Read(value20, reader);
															ProtoBuf.ProtoReader.EndSubItem(token, reader);
															if (value21 != null)
															{
																instance.SkillRankings = value21;
															}
														}
													}
													else
													{
														if (instance == null)
														{
															VMessage message23 = new VMessage();
															ProtoBuf.ProtoReader.NoteObject(message23, reader);
															instance = message23;
														}
														// Field 12 is the leaderboard that both best-times
														// requests complete with. A second occurrence merges
														// rather than replaces.
														BestRaceTimes value22 = instance.BestRaceTimes;
														ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
														BestRaceTimes value23 = PRProtoBufSerializer.Read(value22, reader);
														ProtoBuf.ProtoReader.EndSubItem(token, reader);
														if (value23 != null)
														{
															instance.BestRaceTimes = value23;
														}
													}
												}
												else
												{
													if (instance == null)
													{
														VMessage message24 = new VMessage();
														ProtoBuf.ProtoReader.NoteObject(message24, reader);
														instance = message24;
													}
													// Field 11 holds ghosts and replays. Each is read
													// into a new RaceData and appended in wire order,
													// which is the order LoadRaceDataWithIds filters
													// them in. StoreRaceData sends its replay in this
													// field.
													List<RaceData> value24 = instance.RaceData;
													List<RaceData> y5 = value24;
													if (value24 == null)
													{
														value24 = new List<RaceData>();
													}
													int fieldNumber6 = reader.FieldNumber;
													do
													{
														List<RaceData> value25 = value24;
														ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
														RaceData value26 = PRProtoBufSerializer.Read((RaceData)null, reader);
														ProtoBuf.ProtoReader.EndSubItem(token, reader);
														value25.Add(value26);
													}
													while (reader.TryReadFieldHeader(fieldNumber6));
													List<RaceData> list6 = (y5 != value24) ? value24 : null;
													if (list6 != null)
													{
														instance.RaceData = list6;
													}
												}
											}
											else
											{
												if (instance == null)
												{
													VMessage message25 = new VMessage();
													ProtoBuf.ProtoReader.NoteObject(message25, reader);
													instance = message25;
												}
												string text4 = reader.ReadString();
												if (text4 != null)
												{
													instance.RaceId = text4;
												}
											}
										}
										else
										{
											if (instance == null)
											{
												VMessage message26 = new VMessage();
												ProtoBuf.ProtoReader.NoteObject(message26, reader);
												instance = message26;
											}
											string text5 = reader.ReadString();
											if (text5 != null)
											{
												instance.CounterId = text5;
											}
										}
									}
									else
									{
										if (instance == null)
										{
											VMessage message27 = new VMessage();
											ProtoBuf.ProtoReader.NoteObject(message27, reader);
											instance = message27;
										}
										string text6 = reader.ReadString();
										if (text6 != null)
										{
											instance.GlobalId = text6;
										}
									}
								}
								else
								{
									if (instance == null)
									{
										VMessage message28 = new VMessage();
										ProtoBuf.ProtoReader.NoteObject(message28, reader);
										instance = message28;
									}
									string text7 = reader.ReadString();
									if (text7 != null)
									{
										// Field 7; in an OK_HANDSHAKE reply, a non-null ClientId
										// here replaces the client's id in memory.
										instance.ClientId = text7;
									}
								}
							}
							else
							{
								if (instance == null)
								{
									VMessage message29 = new VMessage();
									ProtoBuf.ProtoReader.NoteObject(message29, reader);
									instance = message29;
								}
								// Packed and unpacked entries both append to any Version array
								// already on the instance, so merging a second message keeps the
								// old numbers first. For example, existing {1, 2} plus wire values
								// 3 and 4 gives {1, 2, 3, 4}.
								int[] value27 = instance.Version;
								List<int> list7 = new List<int>();
								// A length-delimited wire type means the packed form, in which
								// every int sits inside one sub-item. Any other wire type means
								// one field header per value. Both forms must be accepted because
								// a sender may use either one.
								if (reader.WireType != ProtoBuf.WireType.String)
								{
									int fieldNumber7 = reader.FieldNumber;
									do
									{
										list7.Add(reader.ReadInt32());
									}
									while (reader.TryReadFieldHeader(fieldNumber7));
								}
								else
								{
									ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
									while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Variant, reader))
									{
										list7.Add(reader.ReadInt32());
									}
									ProtoBuf.ProtoReader.EndSubItem(token, reader);
								}
								int num2;
								// num3 is the count already held, 0 for a null array. In that case
								// nothing is copied, so wire values 7 and 8 alone give {7, 8}.
								if (value27 == null)
								{
									num2 = 0;
								}
								else
								{
									num2 = value27.Length;
								}
								int num3 = num2;
								int[] array = new int[num3 + list7.Count];
								if (num3 != 0)
								{
									value27.CopyTo(array, 0);
								}
								list7.CopyTo(array, num3);
								int[] array2 = array;
								if (array != null)
								{
									// A new array is always assigned, because an array cannot grow
									// in place the way the lists above do.
									instance.Version = array2;
								}
							}
						}
						else
						{
							if (instance == null)
							{
								VMessage message30 = new VMessage();
								ProtoBuf.ProtoReader.NoteObject(message30, reader);
								instance = message30;
							}
							// Field 4 is a 64-bit session value, separate from PlayerSession in
							// field 28.
							instance.Session = reader.ReadInt64();
						}
					}
					else
					{
						if (instance == null)
						{
							VMessage message31 = new VMessage();
							ProtoBuf.ProtoReader.NoteObject(message31, reader);
							instance = message31;
						}
						// Field 3 is the number CloudStorage uses to find the waiting request, so
						// a reply whose number matches no waiting entry completes nothing.
						instance.MessageNumber = reader.ReadInt32();
					}
				}
				else
				{
					if (instance == null)
					{
						VMessage message32 = new VMessage();
						ProtoBuf.ProtoReader.NoteObject(message32, reader);
						instance = message32;
					}
					// Only wire values 0 through 5 map to ResponseCode members. Any other value
					// makes the reader throw an enum exception. The assignment after that call is
					// only reached if the call returns.
					int num4 = reader.ReadInt32();
					ResponseCode responseCode2;
					// The chain maps 0 to ERROR, 1 to OK, 2 to GO_OFFLINE_OLD_CLIENT, 3 to
					// GO_OFFLINE_BUSY, 4 to NEW_VERSION_AVAILABLE and 5 to OK_HANDSHAKE. For
					// example, a handshake reply with 4 makes Handshaken stop reconnecting.
					if (num4 != 0)
					{
						if (num4 != 1)
						{
							if (num4 != 2)
							{
								if (num4 != 3)
								{
									if (num4 != 4)
									{
										if (num4 != 5)
										{
											reader.ThrowEnumException(typeof(ResponseCode), num4);
										}
										responseCode2 = ResponseCode.OK_HANDSHAKE;
									}
									else
									{
										responseCode2 = ResponseCode.NEW_VERSION_AVAILABLE;
									}
								}
								else
								{
									responseCode2 = ResponseCode.GO_OFFLINE_BUSY;
								}
							}
							else
							{
								responseCode2 = ResponseCode.GO_OFFLINE_OLD_CLIENT;
							}
						}
						else
						{
							responseCode2 = ResponseCode.OK;
						}
					}
					else
					{
						responseCode2 = ResponseCode.ERROR;
					}
					instance.ResponseCode = responseCode2;
				}
			}
			else
			{
				if (instance == null)
				{
					VMessage message33 = new VMessage();
					ProtoBuf.ProtoReader.NoteObject(message33, reader);
					instance = message33;
				}
				// Field 1 is the message type, compared with the VMessage.MT_ constants that the
				// request methods set.
				instance.MessageType = reader.ReadUInt32();
			}
		}
		// An input with no known fields still produces a non-null, default-initialised VMessage.
		if (instance == null)
		{
			VMessage message34 = new VMessage();
			ProtoBuf.ProtoReader.NoteObject(message34, reader);
			instance = message34;
		}
		return instance;
	}

	/// <summary>
	/// Only the exact PlanetParameters type is written. Subclasses are rejected, because this
	/// serializer has no field layout for them.
	/// </summary>
	private static void Write(PlanetParameters instance, ProtoBuf.ProtoWriter writer)
	{
		if (instance.GetType() != typeof(PlanetParameters))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(PlanetParameters), instance.GetType());
		}
		// Fields go out in ascending order: Id, Name and ResourceUrl as strings 1 to 3, then the
		// tracks as field 4.
		string text = instance.Id;
		// Null strings are left off the wire entirely. On read, a missing field leaves the
		// property at whatever value the instance already had.
		if (text != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text, writer);
		}
		string text2 = instance.Name;
		if (text2 != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text2, writer);
		}
		string text3 = instance.ResourceUrl;
		if (text3 != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text3, writer);
		}
		List<TrackParameters> tracks = instance.Tracks;
		if (tracks != null)
		{
			// A null Tracks and an empty one both write nothing here. Either way the field is
			// absent on read, which leaves Tracks as the reader found it.
			List<TrackParameters>.Enumerator enumerator = tracks.GetEnumerator();
			try
			{
				while (enumerator.MoveNext())
				{
					TrackParameters val = enumerator.Current;
					// Each track is written as its own length-prefixed field 4 entry. That is the
					// unpacked repeated form that the PlanetParameters reader expects.
					ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.String, writer);
					// The sub-item tokens bracket the nested write, so the length prefix covers
					// exactly the track's bytes.
					ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem(val, writer);
					PRProtoBufSerializer.Write(val, writer);
					ProtoBuf.ProtoWriter.EndSubItem(token, writer);
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
		}
	}

	/// <summary>
	/// This mirrors the Write method. Fields 1 to 3 are strings and field 4 holds repeated tracks;
	/// any other field is skipped.
	/// </summary>
	private static PlanetParameters Read(PlanetParameters instance, ProtoBuf.ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (field != 1)
			{
				if (field != 2)
				{
					if (field != 3)
					{
						if (field != 4)
						{
							// Skipping still creates the instance first, so a planet whose entry
							// holds only unknown fields still yields a non-null PlanetParameters.
							if (instance == null)
							{
								PlanetParameters obj = new PlanetParameters();
								ProtoBuf.ProtoReader.NoteObject(obj, reader);
								instance = obj;
							}
							reader.SkipField();
						}
						else
						{
							if (instance == null)
							{
								PlanetParameters obj2 = new PlanetParameters();
								ProtoBuf.ProtoReader.NoteObject(obj2, reader);
								instance = obj2;
							}
							// All field-4 entries of one planet end up in this one list, in wire
							// order, even if other fields come between them.
							List<TrackParameters> list = instance.Tracks;
							List<TrackParameters> list2 = list;
							if (list == null)
							{
								list = new List<TrackParameters>();
							}
							int num2 = reader.FieldNumber;
							do
							{
								List<TrackParameters> obj4 = list;
								ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
								// Each track is read into a new object through the TrackParameters
								// overload and is added even when it carried no fields.
								TrackParameters value = PRProtoBufSerializer.Read((TrackParameters)null, reader);
								ProtoBuf.ProtoReader.EndSubItem(token, reader);
								obj4.Add(value);
							}
							while (reader.TryReadFieldHeader(num2));
							// The new list is stored only when the instance had no Tracks list
							// before. Otherwise the tracks were appended in place.
							List<TrackParameters> list3 = (list2 != list) ? list : null;
							if (list3 != null)
							{
								instance.Tracks = list3;
							}
						}
					}
					else
					{
						if (instance == null)
						{
							PlanetParameters obj5 = new PlanetParameters();
							ProtoBuf.ProtoReader.NoteObject(obj5, reader);
							instance = obj5;
						}
						string text = reader.ReadString();
						if (text != null)
						{
							instance.ResourceUrl = text;
						}
					}
				}
				else
				{
					if (instance == null)
					{
						PlanetParameters obj7 = new PlanetParameters();
						ProtoBuf.ProtoReader.NoteObject(obj7, reader);
						instance = obj7;
					}
					string text2 = reader.ReadString();
					if (text2 != null)
					{
						instance.Name = text2;
					}
				}
			}
			else
			{
				if (instance == null)
				{
					PlanetParameters obj9 = new PlanetParameters();
					ProtoBuf.ProtoReader.NoteObject(obj9, reader);
					instance = obj9;
				}
				string text3 = reader.ReadString();
				if (text3 != null)
				{
					instance.Id = text3;
				}
			}
		}
		if (instance == null)
		{
			PlanetParameters obj11 = new PlanetParameters();
			ProtoBuf.ProtoReader.NoteObject(obj11, reader);
			instance = obj11;
		}
		return instance;
	}

	/// <summary>
	/// Writes a track with the same string layout as a planet's first three fields, plus field 4
	/// for the multi-lap flag.
	/// </summary>
	private static void Write(TrackParameters instance, ProtoBuf.ProtoWriter writer)
	{
		if (instance.GetType() != typeof(TrackParameters))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(TrackParameters), instance.GetType());
		}
		string text = instance.Id;
		if (text != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text, writer);
		}
		string text2 = instance.Name;
		if (text2 != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text2, writer);
		}
		string text3 = instance.ResourceUrl;
		if (text3 != null)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
			ProtoBuf.ProtoWriter.WriteString(text3, writer);
		}
		// False is the default and is not written. A reader that never sees field 4 leaves
		// SupportMultiLap at its initial value.
		bool supportMultiLap = instance.SupportMultiLap;
		if (supportMultiLap)
		{
			ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, writer);
			ProtoBuf.ProtoWriter.WriteBoolean(supportMultiLap, writer);
		}
	}

	/// <summary>
	/// Mirrors Write(TrackParameters): strings 1 to 3 and the flag in field 4, merged into the
	/// given instance or into one created on the first field.
	/// </summary>
	private static TrackParameters Read(TrackParameters instance, ProtoBuf.ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (field != 1)
			{
				if (field != 2)
				{
					if (field != 3)
					{
						if (field != 4)
						{
							if (instance == null)
							{
								TrackParameters obj = new TrackParameters();
								ProtoBuf.ProtoReader.NoteObject(obj, reader);
								instance = obj;
							}
							reader.SkipField();
						}
						else
						{
							if (instance == null)
							{
								TrackParameters obj2 = new TrackParameters();
								ProtoBuf.ProtoReader.NoteObject(obj2, reader);
								instance = obj2;
							}
							// Field 4 appears only when the writer's flag was true. Without it,
							// SupportMultiLap keeps the instance's current value.
							instance.SupportMultiLap = reader.ReadBoolean();
						}
					}
					else
					{
						if (instance == null)
						{
							TrackParameters obj3 = new TrackParameters();
							ProtoBuf.ProtoReader.NoteObject(obj3, reader);
							instance = obj3;
						}
						string text = reader.ReadString();
						if (text != null)
						{
							instance.ResourceUrl = text;
						}
					}
				}
				else
				{
					if (instance == null)
					{
						TrackParameters obj5 = new TrackParameters();
						ProtoBuf.ProtoReader.NoteObject(obj5, reader);
						instance = obj5;
					}
					string text2 = reader.ReadString();
					if (text2 != null)
					{
						instance.Name = text2;
					}
				}
			}
			else
			{
				if (instance == null)
				{
					TrackParameters obj7 = new TrackParameters();
					ProtoBuf.ProtoReader.NoteObject(obj7, reader);
					instance = obj7;
				}
				string text3 = reader.ReadString();
				if (text3 != null)
				{
					instance.Id = text3;
				}
			}
		}
		if (instance == null)
		{
			TrackParameters obj9 = new TrackParameters();
			ProtoBuf.ProtoReader.NoteObject(obj9, reader);
			instance = obj9;
		}
		return instance;
	}

	/// <summary>
	/// Writes the lap time as field 1 and each checkpoint time as its own field-2 entry, in list
	/// order.
	/// </summary>
	private static void Write(Lap instance, ProtoBuf.ProtoWriter writer)
	{
		if (instance.GetType() != typeof(Lap))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Lap), instance.GetType());
		}
		float time = instance.Time;
		// A zero Time is left out as the default. On read, an absent field 1 therefore leaves any
		// existing Time unchanged instead of resetting it to 0.
		if (time != 0f)
		{
			// A non-zero Time takes one header byte and four value bytes.
			ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Fixed32, writer);
			ProtoBuf.ProtoWriter.WriteSingle(time, writer);
		}
		List<float> checkpointTimes = instance.CheckpointTimes;
		if (checkpointTimes != null)
		{
			List<float>.Enumerator enumerator = checkpointTimes.GetEnumerator();
			try
			{
				// Checkpoint times are written unpacked, one Fixed32 header per float. The reader
				// also accepts the packed form.
				while (enumerator.MoveNext())
				{
					float value = enumerator.Current;
					// For example, two checkpoints give two field-2 entries of five bytes each,
					// ten bytes in all. A null list writes nothing.
					ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, writer);
					ProtoBuf.ProtoWriter.WriteSingle(value, writer);
				}
			}
			finally
			{
				((IDisposable)enumerator).Dispose();
			}
		}
	}

	/// <summary>
	/// Field 2 may arrive either packed or as repeated headers. In both cases the values are
	/// appended to an existing CheckpointTimes list.
	/// </summary>
	private static Lap Read(Lap instance, ProtoBuf.ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (field != 1)
			{
				if (field != 2)
				{
					if (instance == null)
					{
						Lap obj = new Lap();
						ProtoBuf.ProtoReader.NoteObject(obj, reader);
						instance = obj;
					}
					reader.SkipField();
				}
				else
				{
					if (instance == null)
					{
						Lap obj2 = new Lap();
						ProtoBuf.ProtoReader.NoteObject(obj2, reader);
						instance = obj2;
					}
					List<float> list = instance.CheckpointTimes;
					List<float> list2 = list;
					if (list == null)
					{
						list = new List<float>();
					}
					if (reader.WireType != ProtoBuf.WireType.String)
					{
						// In the unpacked form, values are read while the next header is again
						// field 2. A field-2 entry that comes after another field starts a new
						// pass into the same list.
						int num2 = reader.FieldNumber;
						do
						{
							list.Add(reader.ReadSingle());
						}
						while (reader.TryReadFieldHeader(num2));
					}
					else
					{
						ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
						// Packed floats are read for as long as the sub-item still has data left,
						// four bytes per value.
						while (ProtoBuf.ProtoReader.HasSubValue(ProtoBuf.WireType.Fixed32, reader))
						{
							list.Add(reader.ReadSingle());
						}
						ProtoBuf.ProtoReader.EndSubItem(token, reader);
					}
					List<float> list3 = (list2 != list) ? list : null;
					if (list3 != null)
					{
						instance.CheckpointTimes = list3;
					}
				}
			}
			else
			{
				if (instance == null)
				{
					Lap obj4 = new Lap();
					ProtoBuf.ProtoReader.NoteObject(obj4, reader);
					instance = obj4;
				}
				// Field 1; as with other scalars, the last occurrence wins.
				instance.Time = reader.ReadSingle();
			}
		}
		if (instance == null)
		{
			Lap obj5 = new Lap();
			ProtoBuf.ProtoReader.NoteObject(obj5, reader);
			instance = obj5;
		}
		return instance;
	}

	private static void Write(Data_Quaternion instance, ProtoBuf.ProtoWriter writer)
	{
		if (instance.GetType() != typeof(Data_Quaternion))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data_Quaternion), instance.GetType());
		}
		// Unlike Lap.Time, quaternion components are always written, zero included, so all four
		// fields are present on the wire.
		float x = instance.X;
		// X, Y, Z and W go to fields 1 to 4 in that order, each as one header byte and four value
		// bytes, twenty bytes per quaternion.
		ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(x, writer);
		float y = instance.Y;
		ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(y, writer);
		float z = instance.Z;
		ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(z, writer);
		float w = instance.W;
		ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(w, writer);
	}

	/// <summary>
	/// Components that are missing from the input keep the instance's current values. A newly
	/// created object keeps its default values.
	/// </summary>
	private static Data_Quaternion Read(Data_Quaternion instance, ProtoBuf.ProtoReader reader)
	{
		int field;
		while ((field = reader.ReadFieldHeader()) > 0)
		{
			if (field != 1)
			{
				if (field != 2)
				{
					if (field != 3)
					{
						if (field != 4)
						{
							if (instance == null)
							{
								Data_Quaternion obj = new Data_Quaternion();
								ProtoBuf.ProtoReader.NoteObject(obj, reader);
								instance = obj;
							}
							// Numbers above 4 are skipped without touching any component.
							reader.SkipField();
						}
						else
						{
							if (instance == null)
							{
								Data_Quaternion obj2 = new Data_Quaternion();
								ProtoBuf.ProtoReader.NoteObject(obj2, reader);
								instance = obj2;
							}
							// Field 4 is W, matching its position in Write(Data_Quaternion).
							instance.W = reader.ReadSingle();
						}
					}
					else
					{
						if (instance == null)
						{
							Data_Quaternion obj3 = new Data_Quaternion();
							ProtoBuf.ProtoReader.NoteObject(obj3, reader);
							instance = obj3;
						}
						instance.Z = reader.ReadSingle();
					}
				}
				else
				{
					if (instance == null)
					{
						Data_Quaternion obj4 = new Data_Quaternion();
						ProtoBuf.ProtoReader.NoteObject(obj4, reader);
						instance = obj4;
					}
					instance.Y = reader.ReadSingle();
				}
			}
			else
			{
				if (instance == null)
				{
					Data_Quaternion obj5 = new Data_Quaternion();
					ProtoBuf.ProtoReader.NoteObject(obj5, reader);
					instance = obj5;
				}
				instance.X = reader.ReadSingle();
			}
		}
		if (instance == null)
		{
			Data_Quaternion obj6 = new Data_Quaternion();
			ProtoBuf.ProtoReader.NoteObject(obj6, reader);
			instance = obj6;
		}
		return instance;
	}

	private static void Write(Data_Vector3 instance, ProtoBuf.ProtoWriter writer)
	{
		if (instance.GetType() != typeof(Data_Vector3))
		{
			ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(Data_Vector3), instance.GetType());
		}
		// All three components are written unconditionally, each as a fixed 4-byte float, so the
		// size stays the same whatever the values are.
		float x = instance.X;
		// X, Y and Z take fields 1 to 3: three entries of five bytes, fifteen bytes per vector.
		ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(x, writer);
		float y = instance.Y;
		ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(y, writer);
		float z = instance.Z;
		ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Fixed32, writer);
		ProtoBuf.ProtoWriter.WriteSingle(z, writer);
	}
}
